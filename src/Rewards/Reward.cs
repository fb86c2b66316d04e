/*
 * Base for every reward. Holds the reward's data, collected and frozen flags, and a value-changed
 * event, while subclasses supply the payout, value recalculation and display text. CollectReward
 * refuses a second collection unless the data allows several. FreezeReward recalculates the value
 * one last time, after which UpdateRewardValue no longer changes it. Equipping is off by default;
 * subtypes that return true from Enablable also override the description and SetEnabled.
 */
using Oxford.Util;
using Oxford.Items;
using Oxford.Management;

namespace Oxford.Rewards {
    public abstract class Reward {
        public DockyardEvent OnValueChanged;

        public RewardData Data { get; private set; }
        public bool Collected { get; private set; }
        public bool Frozen { get; private set; }

        /// <summary>
        /// Chains to the protected constructor so the event exists before any subclass code runs.
        /// </summary>
        internal Reward(RewardData data) : this() {
            this.Data = data;
        }

        protected Reward() {
            OnValueChanged = new DockyardEvent();
        }

        internal void CollectReward(CollectionType collection_type) {
            if(!Data.AllowMultiCollection && Collected)
                throw new System.Exception("Reward already collected!");

            // The flag is set before the subclass payout runs.
            Collected = true;

            Collect(collection_type);
        }

        internal void FreezeReward() {
            if(Frozen)
                throw new System.Exception("Reward already frozen");

            Frozen = true;

            // The freeze takes one final recalculation, so the stored value is the one at the
            // moment of freezing.
            UpdateValue();
        }

        internal void UpdateRewardValue() {
            if(Frozen)
                return; // Don't update frozen rewards

            UpdateValue();
        }

        protected abstract void Collect(CollectionType type);

        protected abstract void UpdateValue();
        public abstract string ReadableName { get; }
        public abstract string Value { get; }
        public abstract string ReadableDescription { get; }

        public abstract IRarityDefinition Rarity { get; }



        public virtual bool Enablable {
            get { return false; }
        }

        public virtual string EnableDescription {
            // Throws unless a subtype overrides it along with Enablable.
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Enables / Disables this reward. Does not handle any other logic.
        /// </summary>
        public virtual void SetEnabled(bool enabled) {
            throw new System.NotSupportedException();
        }
    }
}
