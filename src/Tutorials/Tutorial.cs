using Oxford.EventTracking;
using Oxford.Management;
using Oxford.Util;
using System;
using Oxford.Util.LitJson;

namespace Oxford.Tutorials
{
    public class Tutorial
    {
        public static readonly DockyardEvent TutorialStarted = new DockyardEvent();

        public ITutorialDefinition Definition
        {
            get;
            internal set;
        }

        public TutorialState State
        {
            get;
            private set;
        }

        public DockyardEvent<TutorialState> OnStateChange
        {
            get;
            private set;
        }

        [SerializeField]
        string eventKey;

        /// <summary>
        /// Start runs first so OnStateChange exists before Advance fires it. StartImmediately
        /// advances directly and bypasses the tracker's queue.
        /// </summary>
        internal Tutorial(ITutorialDefinition definition, TutorialState state)
        {
            Definition = definition;
            State = state;
            eventKey = "tutorial-" + Definition.Key;

            Start();

            if(definition.StartImmediately) {
                Advance();
            }
        }

        internal void Start()
        {
            // Recreated on every Start, so listeners added before a tracker restart are dropped.
            OnStateChange = new DockyardEvent<TutorialState>();
            if(CanBeTriggered) {
                // Ensure this triggers on the first go
                Definition.StartTrigger.Difficulty = 1f;

                // One trigger per tutorial, keyed by "tutorial-" plus the definition key.
                EventTracker.Subscribe(eventKey, Definition.StartTrigger, () => { }, StartTriggered);
            }
        }

        void StartTriggered()
        {
            // Rechecked because the tutorial may have left Pending after subscribing; going
            // through the tracker applies its queueing.
            if(CanBeTriggered) {
                EventTracker.ClearTrigger(eventKey);
                ManagerPack.GetManager<TutorialTracker>().Advance(this);
            }
        }

        internal void Complete()
        {
            if(State == TutorialState.Progressing) {
                Advance();
            }
        }

        /// <summary>
        /// Next throws on Complete, so this must only run on Pending or Progressing tutorials.
        /// TutorialStarted fires before the state moves.
        /// </summary>
        internal void Advance()
        {
            if(State == TutorialState.Pending) {
                EventTracker.ClearTrigger(eventKey);
                TutorialStarted.Fire();
            }

            State = State.Next();

            OnStateChange.Fire(State);

            if(State == TutorialState.Complete && Definition.ChainTutorial != null) {
                var tutorial = ManagerPack.GetManager<TutorialTracker>().GetTutorial(Definition.ChainTutorial);

                Assert.False(this == tutorial, "Attempting to chain to self!");

                // A pending chained tutorial is started directly, not through the tracker's queue.
                if(tutorial.State == TutorialState.Pending) {
                    tutorial.Advance();
                }
            }
        }

        bool CanBeTriggered
        {
            get
            {
                return Definition.StartTrigger != null && State == TutorialState.Pending;
            }
        }
    }
}
