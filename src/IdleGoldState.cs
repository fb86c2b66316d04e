/*
 * Saved idle-gold data: the server time and rate captured at save, a flag that these are waiting
 * to be credited, and the uncollected stash. InitialSetup zeroes only the stash and the rate.
 */
using Oxford.Management;
using System;
using Oxford.GameMath;
using Oxford.Util.LitJson;

namespace Oxford
{
public class IdleGoldState : ManagerState
{
    [SerializeField]
    internal DateTime SaveTime { get; set; }

    [SerializeField]
    internal double GoldPerSecond { get; set; }

    [SerializeField]
    internal bool Saved { get; set; }

    [SerializeField]
    internal BigInteger Stash { get; set; }

    internal override void InitialSetup()
    {
        Stash = 0;
        GoldPerSecond = 0;
    }
}
}
