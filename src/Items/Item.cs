/*
 * Wraps an item definition and its saved state and enforces the order purchase, then equip, then
 * unequip; a wrong step throws. OnStateChange fires after each change. Equipping applies the
 * definition's modifier and keeps the returned handle so that unequipping can remove it. An item
 * restored as equipped applies its modifier in the constructor.
 */
using System;
using Oxford.Balance;
using Oxford.Util;

namespace Oxford.Items
{
    public class Item
    {
        private GenericDynamicValue value;
        private RegistryValueModifier modifier;

        internal Item(IItemDefinition definition, ItemState state)
        {
            Definition = definition;
            State = state;
            OnStateChange = new DockyardEvent();

            // Restored equipped items must have their modifier applied again.
            if(State.Equiped)
            {
                ApplyModification();
            }
        }

        public IItemDefinition Definition { get; internal set; }
        public ItemState State { get; private set; }
        public DockyardEvent OnStateChange { get; private set; }

        internal bool IsAvailable { get { return !State.Purchased && Definition.Available; } }

        internal void Purchase()
        {
            if(State.Purchased)
            {
                // An item can be bought only once.
                throw new Exception("Item has already been purchased!");
            }

            State.Purchased = true;
            OnStateChange.Fire();
        }

        internal void Equip()
        {
            if(State.Equiped)
            {
                throw new Exception("Item was already equiped! " + Definition.Name);
            }
            if(!State.Purchased)
            {
                throw new Exception("Attempted to equip item that was not purchased!");
            }
            // The modifier is applied before the flag is set, so a throw in Apply leaves the state
            // unchanged.
            ApplyModification();
            State.Equiped = true;
            OnStateChange.Fire();
        }

        internal void Unequip()
        {
            if(!State.Equiped)
            {
                throw new Exception("Item was not equiped! " + Definition.Name);
            }
            if(!State.Purchased)
            {
                throw new Exception("Attempted to unequip item that was not purchased!");
            }
            RemoveModification();
            State.Equiped = false;
            OnStateChange.Fire();
        }

        private void ApplyModification()
        {
            // An empty modifier makes both apply and remove do nothing.
            if(Definition.Modifier.IsEmpty)
            {
                return;
            }

            // The target value is loaded once and cached for later removal.
            value = value ?? Definition.Modifier.LoadValue();
            modifier = Definition.Modifier.Apply();
        }

        private void RemoveModification()
        {
            if(Definition.Modifier.IsEmpty)
            {
                return;
            }

            // Removal needs a handle from an earlier apply on this same object.
            if(modifier == null)
            {
                throw new Exception("Modification has not yet been applied!");
            }
            value = value ?? Definition.Modifier.LoadValue();
            value.RemoveModifier(modifier);
        }
    }
}
