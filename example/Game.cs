// Starts the game as a fresh launch would: engine and game singletons cleared, PlayerPrefs and the
// Firebase stand-in's file chosen, the game server up, the first scene loaded and settled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Game
{
    public static readonly string[] SceneNames = { "HomeScene", "LevelScene", "GameScene" };

    public static void Start(string prefsFile, string firstScene = "HomeScene", int level = 1, IDictionary<string, string> config = null)
    {
        Host.Reset();
        ResetSingletons();
        PlayerPrefs.FilePath = prefsFile;
        Firebase.FirebaseApp.StateFilePath = prefsFile + ".firebase.json";
        StandIns.GameServer.Start();
        var console = Firebase.RemoteConfig.FirebaseRemoteConfig.ConsoleValues;
        console.Clear();
        if (config != null)
        {
            foreach (var kv in config)
                console[kv.Key] = kv.Value;
        }
        GoogleMobileAds.Api.RewardBasedVideoAd.ClickNext = false;
        Scenes.DebugLevel = level;
        Scenes.Register();
        Host.LoadScene(firstScene);
        Run(1f);
    }

    /// <summary>
    /// Frames for that much game time (a coroutine waiting on the game server gets its answer on
    /// its next frame, so the screen shows the outcome).
    /// </summary>
    public static void Run(float seconds)
    {
        Host.Run(seconds);
    }

    // A new launch: the game's and stand-ins' singletons (I, _Instance, instance, _default…) are
    // set back to null, so they are made again on first use.
    static void ResetSingletons()
    {
        foreach (Type t in typeof(GameController).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine")))
                continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly || f.FieldType.IsValueType)
                    continue;
                if (f.Name == "I" || f.Name == "_Instance" || f.Name == "instance" || f.Name.StartsWith("_default"))
                    f.SetValue(null, null);
            }
        }
    }
}
