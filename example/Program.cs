using System;
using UnityEngine;

/// <summary>The start: plays the game from commands on standard input; the prefs load from and save to a JSON file.</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--prefs");
        string prefs = i >= 0 && i + 1 < args.Length ? args[i + 1] : "playerprefs.json";
        PlayerPrefs.LoadFile(prefs);
        Player player = new Player();
        string line;
        while ((line = Console.ReadLine()) != null) player.Run(line);
        PlayerPrefs.SaveFile(prefs);
    }
}
