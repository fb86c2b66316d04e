/*
 * Saved flags for one item, identified by its GUID; Item enforces that Purchased is set before
 * Equiped.
 */
using Oxford.Util.LitJson;

namespace Oxford.Items
{
    public class ItemState
    {
        internal ItemState(string guid)
        {
            GUID = guid;
        }

        [SerializeField]
        public bool Equiped { get; internal set; }

        [SerializeField]
        public bool Purchased { get; internal set; }

        [SerializeField]
        internal string GUID { get; private set; }
    }
}
