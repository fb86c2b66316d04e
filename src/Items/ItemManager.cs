/*
 * Start creates one Item per definition in each category. It reuses saved state matched by GUID,
 * or creates and stores new state, then keeps each category's items in definition order. Default
 * items are then bought, and they are equipped only if their category has nothing equipped.
 * EquipItem swaps items so each category has at most one equipped. PostLoad publishes the loaded
 * map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oxford.Management;
using Oxford.Util;

namespace Oxford.Items
{
    public class ItemManager : Manager<ItemManagerState, IItemManagerData>
    {
        public static readonly DockyardEvent<Listionary<ICategoryDefinition, Item>> m_itemsLoaded = new DockyardEvent<Listionary<ICategoryDefinition, Item>>();
        public static readonly DockyardEvent<IItemDefinition> ItemEquipped = new DockyardEvent<IItemDefinition>();

        private Listionary<ICategoryDefinition, Item> items;

        protected override void Start()
        {
            items = new Listionary<ICategoryDefinition, Item>();
            foreach(var category in Data.Items)
            {
                LoadDefinitions(category.Value);
                // The join keeps definition order and keeps only items whose Definition is the
                // same object as a listed definition; the result replaces the category's list.
                items[category.Key] = category.Value.Join(items[category.Key], i => i, o => o.Definition, (i, o) => o).ToList();
            }

            foreach(var d in Data.DefaultItems)
            {
                Item item = GetLoadedItem(d.Value);
                if(!item.State.Purchased)
                {
                    item.Purchase();
                }

                // A default is equipped only when nothing else is, so a saved choice survives.
                if(items[d.Key].FirstOrDefault(i => i.State.Equiped) == null)
                {
                    EquipItem(item);
                }
            }
        }

        internal override void PostLoad()
        {
            m_itemsLoaded.Fire(items);
        }

        private void LoadDefinitions(IEnumerable<IItemDefinition> definitions)
        {
            foreach(var definition in definitions)
            {
                // State lookup is grouped by category GUID, then matched by item GUID. New states
                // are added to the saved collection.
                var state = State.Items[definition.Category.GUID].FirstOrDefault(item => item.GUID == definition.GUID);

                if(state == null)
                {
                    state = new ItemState(definition.GUID);
                    State.Items.Add(definition.Category.GUID, state);
                }

                var item = new Item(definition, state);
                items.Add(definition.Category, item);
            }
        }

        public Dictionary<ICategoryDefinition, Item> GetEquippedItems()
        {
            var dict = new Dictionary<ICategoryDefinition, Item>();
            foreach(var category in items)
            {
                // Single throws if a category has no equipped item or more than one.
                dict[category.Key] = items[category.Key].Single(i => i.State.Equiped);
            }
            return dict;
        }

        internal Item GetLoadedItem(IItemDefinition definition)
        {
            var item = items[definition.Category].FirstOrDefault(i => i.Definition.GUID == definition.GUID);
            if(item == null)
            {
                // A missing item is an error, reported with its category and name.
                throw new Exception("Unable to find item: " + definition.Category + ">" + definition.Name);
            }
            return item;
        }

        /// <summary>
        /// Paid purchases complete only in the Consume callback; onPurchased runs once the item is
        /// bought, paid or free.
        /// </summary>
        public void Purchase(Item item, bool free = false, Action onPurchased = null)
        {
            if(!free)
            {
                // An unaffordable paid purchase throws rather than returning quietly.
                if(!item.Definition.Cost.CanAfford)
                {
                    throw new Exception("Attemped to purchase an item that can not be afforded!");
                }
                item.Definition.Cost.Consume(() =>
                {
                    item.Purchase();

                    if(onPurchased != null)
                    {
                        onPurchased();
                    }
                });
            }
            else
            {
                item.Purchase();

                if(onPurchased != null)
                {
                    onPurchased();
                }
            }
        }

        public void EquipItem(Item item)
        {
            // The current item is unequipped first, keeping one equipped item per category;
            // ItemEquipped fires only after the new item is equipped.
            var equippedItem = items[item.Definition.Category].FirstOrDefault(i => i.State.Equiped);
            if(equippedItem != null)
            {
                equippedItem.Unequip();
            }

            item.Equip();
            ItemEquipped.Fire(item.Definition);
        }

        public List<Item> GetCategory(ICategoryDefinition category)
        {
            return items[category];
        }

        internal override string Key
        {
            get
            {
                return "Items";
            }
        }
    }
}
