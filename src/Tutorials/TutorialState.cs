using Oxford.Management;
using Oxford.Util.LitJson;
using System;
using System.Collections.Generic;

namespace Oxford.Tutorials
{
    public static class TutorialStateExtensions
    {
        /// <summary>
        /// Pending goes to Progressing, then Complete; Complete, or any other value, throws.
        /// </summary>
        public static TutorialState Next(this TutorialState state)
        {
            switch(state) {
                case TutorialState.Pending:
                    return TutorialState.Progressing;
                case TutorialState.Progressing:
                    return TutorialState.Complete;
                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }
    }

    public enum TutorialState
    {
        Pending,
        Progressing,
        Complete
    }

    /// <summary>
    /// Enqueued holds the keys of tutorials waiting to start, oldest first.
    /// </summary>
    public class TutorialTrackerState : ManagerState
    {
        [SerializeField]
        internal List<Tutorial> Tutorials { get; private set; }

        [SerializeField]
        internal List<string> Enqueued { get; set; }

        internal override void InitialSetup()
        {
            Tutorials = new List<Tutorial>();
            Enqueued = new List<string>();
        }
    }
}
