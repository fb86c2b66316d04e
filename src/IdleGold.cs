/*
 * Saves the current gold-per-second rate and server time when the connection drops, and on each
 * game save while connected. When a connection comes back, it credits the gold earned over the gap
 * to Stash and clears the saved rate and time. The rate is hero DPS divided by the current level's
 * enemy health, times that level's gold value. Stash grows until ConsumeIdleGold or Prestige
 * clears it.
 */
using Oxford.Items;
using Oxford.Management;
using Oxford.Util;
using System;
using Oxford;
using Oxford.Balance;
using Oxford.GameMath;
using System.Linq;
using Oxford.Heros;
using Oxford.Managers;
using Oxford.Timing;

namespace Oxford
{
public class IdleGold : Manager<IdleGoldState, IIdleGoldData>
{
    public static readonly DockyardEvent<BigInteger> OnIdleGoldLoaded = new DockyardEvent<BigInteger>();
    
    internal override void PostLoad()
    {
        Time.ServerConnectionLost.Event += SaveIdleGold;
        Time.ServerConnected.Event += TryLoadIdleGold;
        Time.OnFirstConnected += TryLoadIdleGold;

        GameManager.m_game_save.Event += () =>
        {
            if(Time.HasConnection)
            {
                SaveIdleGold();
            }
        };
    }

    public void TryLoadIdleGold()
    {
        // Acts only when a saved rate and time are waiting. LoadIdleGold clears Saved, so the same
        // gap is never credited twice.
        if(State.Saved && Time.HasConnection)
        {
            LoadIdleGold();
        }
    }

    private void LoadIdleGold()
    {
        // Server time must have moved past the saved time.
        Assert.True(Time.ServerNow > State.SaveTime, "Oi you wanker quit cheating.");
        BigInteger collectableGold = CalculateCollectableGold();

        State.Stash += collectableGold;
        State.GoldPerSecond = 0;
        State.SaveTime = DateTime.MinValue;
        State.Saved = false;

        // The event carries the whole stash, but fires only when something was earned.
        if(collectableGold > 0)
        {
            OnIdleGoldLoaded.Fire(State.Stash);
        }
    }

    public void ConsumeIdleGold()
    {
        State.Stash = 0;
    }

    private void SaveIdleGold()
    {
        State.GoldPerSecond = CalculateCurrentGPS();
        State.SaveTime = Time.ServerNow;
        State.Saved = true;
    }

    private BigInteger CalculateCollectableGold()
    {
        var timeDelta = (Time.ServerNow - State.SaveTime).TotalSeconds;
        // Absences under 30 seconds earn nothing.
        if(timeDelta < 30)
        {
            return 0;
        }

        return CalculateGoldAfterTime(timeDelta);
    }

    public BigInteger CalculateGoldAfterTime(double timeAway, bool currentGPS = false)
    {
        BigInteger gold;
        double goldPerSecond = currentGPS ? CalculateCurrentGPS() : State.GoldPerSecond;

        // Time away is capped at Data.MaximumTime.
        timeAway = Math.Min(timeAway, Data.MaximumTime.TotalSeconds);

        // Low rates are multiplied in double precision, so 2.5 per second for 100 seconds gives
        // 250. Rates of 50 or more go through BigInteger.
        if(goldPerSecond < 50.0)
        {
            gold = new BigInteger(goldPerSecond * timeAway);
        }
        else
        {
            gold = BigInteger.MultiplyFloating(new BigInteger(goldPerSecond), timeAway);
        }
        return gold;
    }

    private double CalculateCurrentGPS()
    {
        Assert.True(Time.ServerNow > new DateTime(2015, 1, 1));
        
        var levelManager = ManagerPack.GetManager<LevelManager>();

        var heroDps = CalculateCurrentDPS();
        var totalHealth = levelManager.CurrentLevel.EnemyHealth;
        // Kills per second: DPS 200 against health 1000 gives 0.2, and with a gold value of 50
        // that is 10 gold per second.
        var scalar = heroDps.Value / totalHealth.Value;

        return levelManager.CurrentLevel.GoldValue.Value * scalar;
    }

    private BigInteger CalculateCurrentDPS()
    {
        // Same filter as updateHeroDPS, but summed fresh rather than read from HeroDPS.
        return ManagerPack.GetManager<HeroManager>().Heros
            .Where(h => h.IsUnlocked && h.State.Alive)
            .Aggregate((BigInteger)0, (current, h) => current + h.DamagePerSecond);
    }

    #region implemented abstract members of Manager
    internal override string Key
    {
        get
        {
            return "idle-gold";
        }
    }
    #endregion

    internal override void Prestige()
    {
        base.Prestige();
        // Prestige drops both the stash and any saved rate and time still waiting to be credited.
        State.Stash = 0;
        State.Saved = false;
    }
}
}
