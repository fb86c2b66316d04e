using Oxford.EventTracking;
using Oxford.Management;

namespace Oxford.Tutorials
{
    /// <summary>
    /// The host's definition of a tutorial and what starts it.
    /// </summary>
    public interface ITutorialDefinition
    {
        string Key { get; }
        bool StartImmediately { get; }
        EventTrigger StartTrigger { get; }
        ITutorialDefinition ChainTutorial { get; }
        bool BlockingTutorial { get; }
    }

    /// <summary>
    /// The host's tutorials.
    /// </summary>
    public interface ITutorialTrackerData : IManagerData
    {
        ITutorialDefinition[] Tutorials { get; }
    }
}
