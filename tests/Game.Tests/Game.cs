using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the example with the given prefs; runs its commands and returns what they printed.</summary>
public sealed class Game
{
    readonly StringWriter output = new StringWriter();
    public readonly Player Player;

    public Game(params object[] prefs)
    {
        Runtime.Reset();
        CurrentUser.main = null;
        // The billing set-up lives in a static of Purchaser: a fresh start sets it up again.
        typeof(Purchaser).GetField("m_StoreController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // The game's static events and registries start empty in a new process: a fresh start empties them.
        const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        foreach (Type t in typeof(C_HomeState).Assembly.GetTypes())
            foreach (System.Reflection.EventInfo e in t.ContainsGenericParameters ? new System.Reflection.EventInfo[0] : t.GetEvents(statics))
                t.GetField(e.Name, statics)?.SetValue(null, null);
        UiFollowTarget.targets.Clear();
        ((System.Collections.IList)typeof(UnlockableItem).GetField("allUnlockableItems", statics).GetValue(null)).Clear();
        NewItem.newItemsByCutSceneId.Clear();
        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Standby);
        for (int i = 0; i + 1 < prefs.Length; i += 2)
        {
            if (prefs[i + 1] is int n) PlayerPrefs.SetInt((string)prefs[i], n);
            else PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
        }
        Runtime.Out = output;
        Player = new Player();
    }

    public string Output => output.ToString();

    public string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string c in commands) Player.Run(c);
        return output.ToString().Substring(start);
    }

    /// <summary>Starts at home: the Game scene loaded from the title.</summary>
    public static Game AtHome(params object[] prefs)
    {
        Game g = new Game(prefs);
        g.Run("wait 1", "click Play", "wait 2");
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        return g;
    }
}
