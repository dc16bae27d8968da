// Stand-in for the match-3 engine's player profile: items by ItemID, lives and level scores, saved in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ItemID { coin, life, lifeslot, misc, firework, tornado, extramoves, glove, pearl, paint }

[Serializable]
public class LevelScore
{
    public int level;
    public int score;
}

[Serializable]
public class CurrentUser
{
    static CurrentUser _main;
    // Read from the device the first time it is needed; set to null to read it again.
    public static CurrentUser main
    {
        get
        {
            if (_main == null)
                _main = PlayerPrefs.HasKey(UserUtils.key) ? JsonUtility.FromJson<CurrentUser>(PlayerPrefs.GetString(UserUtils.key)) : new CurrentUser();
            return _main;
        }
        set { _main = value; }
    }

    public int[] items = new int[Enum.GetValues(typeof(ItemID)).Length];
    public List<LevelScore> scores = new List<LevelScore>();
    // When the life being refilled started, in DateTime ticks.
    public long lifeTimer;

    LifeSystem _lifeSystem;
    public LifeSystem lifeSystem
    {
        get
        {
            if (_lifeSystem == null) _lifeSystem = new LifeSystem(this);
            return _lifeSystem;
        }
    }

    public CurrentUser()
    {
        this[ItemID.life] = 5;
        this[ItemID.lifeslot] = 5;
    }

    public int this[ItemID _id]
    {
        get { return items[(int)_id]; }
        set { items[(int)_id] = value; }
    }

    public int GetScore(int _level)
    {
        LevelScore entry = scores.Find(x => x.level == _level);
        return entry == null ? 0 : entry.score;
    }

    // Keeps the best score of a level.
    public void SetScore(int _level, int _score)
    {
        LevelScore entry = scores.Find(x => x.level == _level);
        if (entry == null) scores.Add(new LevelScore { level = _level, score = _score });
        else entry.score = Math.Max(entry.score, _score);
    }
}

// Lives refill one by one, one every 30 minutes, up to the life slots.
public class LifeSystem
{
    static readonly long refillTicks = TimeSpan.FromMinutes(30).Ticks;
    CurrentUser user;

    public LifeSystem(CurrentUser _user)
    {
        user = _user;
    }

    void Restore()
    {
        long now = DateTime.Now.Ticks;
        while (user[ItemID.life] < user[ItemID.lifeslot] && now - user.lifeTimer >= refillTicks)
        {
            user[ItemID.life]++;
            user.lifeTimer += refillTicks;
        }
        if (user[ItemID.life] >= user[ItemID.lifeslot]) user.lifeTimer = now;
    }

    public bool IsFull()
    {
        Restore();
        return user[ItemID.life] >= user[ItemID.lifeslot];
    }

    // How far the next life has refilled, 0 to 1.
    public float GetLifeProgression()
    {
        if (IsFull()) return 1f;
        return (float)(DateTime.Now.Ticks - user.lifeTimer) / refillTicks;
    }

    public void Refuel()
    {
        user[ItemID.life] = Math.Max(user[ItemID.life], user[ItemID.lifeslot]);
    }

    public void Refuel(int _count)
    {
        user[ItemID.life] += _count;
    }

    public void BurnLife()
    {
        Restore();
        if (user[ItemID.life] > 0) user[ItemID.life]--;
    }
}

public static class UserUtils
{
    internal const string key = "PROFILE";

    public static void WriteProfileOnDevice(CurrentUser _user)
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(_user));
        PlayerPrefs.Save();
    }
}
