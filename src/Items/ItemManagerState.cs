/*
 * Saved item states grouped under category GUID strings; empty after InitialSetup and added to by
 * ItemManager as new definitions appear.
 */
using Oxford.Util;
using Oxford.Util.LitJson;
using Oxford.Management;

namespace Oxford.Items
{
    public class ItemManagerState : ManagerState
    {
        [SerializeField]
        internal Listionary<string, ItemState> Items { get; private set; }

        internal override void InitialSetup()
        {
            Items = new Listionary<string, ItemState>();
        }
    }
}
