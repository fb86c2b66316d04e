using Oxford.Management;
using Oxford.Managers;
using Oxford.Util;
using System.Collections.Generic;
using System.Linq;

namespace Oxford.Tutorials
{
    public class TutorialTracker : Manager<TutorialTrackerState, ITutorialTrackerData>
    {
        protected override void Start()
        {
            // Loaded state may lack the queue list.
            if(State.Enqueued == null) {
                State.Enqueued = new List<string>();
            }

            // Saved tutorials are matched by key and take the current definition; Start
            // re-subscribes their triggers. Saved tutorials with no matching definition stay as
            // they are.
            foreach(var definition in Data.Tutorials) {
                var tutorial = State.Tutorials.FirstOrDefault(t => t.Definition.Key == definition.Key);
                if(tutorial != null) {
                    tutorial.Definition = definition;
                    tutorial.Start();
                } else {
                    var newTutorial = new Tutorial(definition, TutorialState.Pending);
                    State.Tutorials.Add(newTutorial);
                }
            }

            CheckPause();
        }

        public Tutorial GetTutorial(ITutorialDefinition definition)
        {
            var tutorial = State.Tutorials.FirstOrDefault(t => t.Definition.Key == definition.Key);

            Assert.NotNull(tutorial, "Tutorial '" + definition.Key + "' not loaded");

            return tutorial;
        }

        public void Advance(Tutorial tutorial)
        {
            // Only starting is blocked; a Progressing tutorial can always move on to Complete.
            if(tutorial.State == TutorialState.Pending && AnyProgressing) {
                // Tutorial can't progress, enqueue it
                State.Enqueued.Add(tutorial.Definition.Key);
            } else {
                tutorial.Advance();

                if(tutorial.State == TutorialState.Complete) {
                    CheckQueue();
                }
            }

            CheckPause();
        }

        /// <summary>
        /// Starts at most one queued tutorial, the oldest, and only when no blocking tutorial is
        /// progressing.
        /// </summary>
        void CheckQueue()
        {
            if(State.Enqueued.Count == 0) {
                return;
            }

            if(!AnyProgressing) {
                var tutorialKey = State.Enqueued[0];
                State.Enqueued.RemoveAt(0);

                // Run immediately, we know it has the trigger it should; one a chain already
                // started is passed over
                var tutorial = State.Tutorials.FirstOrDefault(t => t.Definition.Key == tutorialKey);

                if(tutorial.State == TutorialState.Pending) {
                    Advance(tutorial);
                } else {
                    CheckQueue();
                }
            }
        }

        void CheckPause()
        {
            EnemyManager.PauseTime = AnyProgressing;
        }

        /// <summary>
        /// Tutorials without BlockingTutorial never hold the queue or pause enemies.
        /// </summary>
        bool AnyProgressing
        {
            get
            {
                return State.Tutorials.Where(t => t.Definition.BlockingTutorial).Any(t => t.State == TutorialState.Progressing);
            }
        }

        public void Complete(Tutorial tutorial)
        {
            if(tutorial.State == TutorialState.Complete) {
                return;
            }

            tutorial.Complete();

            // Queue first: it may start a blocking tutorial, and the pause must reflect that.
            CheckQueue();
            CheckPause();
        }

        internal override string Key
        {
            get
            {
                return "tutorial-tracker";
            }
        }
    }
}
