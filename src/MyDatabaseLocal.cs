/*
 * Keeps the save record in EncryptedPlayerPrefs on the device. Load reads each key with a default,
 * caps MyLevel at LEVEL_CNT, rebuilds LevelResults and the city table, then runs the callback
 * synchronously. Each point or score change writes the new value and calls its callback with
 * Success at once.
 */
using System.Linq;
using UnityEngine;
using System;

public class MyDatabaseLocal : MyDatabase
{
    public override void Load(System.Action action)
    {
        MyLevel = EncryptedPlayerPrefs.GetInt("MyLevel", 1);
        if (MyLevel > LEVEL_CNT)
            MyLevel = LEVEL_CNT;
        Point   = EncryptedPlayerPrefs.GetInt("Point", Constant.InitialPoint);
        Score   = EncryptedPlayerPrefs.GetInt("Score", 0);
        // A missing key yields an empty string and so no level results.
        StrToLevel(EncryptedPlayerPrefs.GetString("LevelResults", string.Empty));

        InitCityData();

        if (action != null)
            action();
    }

    public override void Save()
    {
        EncryptedPlayerPrefs.SetInt("MyLevel", MyLevel);
        EncryptedPlayerPrefs.SetInt("Point", Point);
        EncryptedPlayerPrefs.SetInt("Score", Score);
        // Save writes every recorded result. LevelToStr, by contrast, stops at MyLevel − 1.
        int cnt = LevelResults.Count();
        string result = string.Empty;
        for (int i = 0; i < cnt; ++i)
            result+=LevelResults[i].ToString();

        EncryptedPlayerPrefs.SetString("LevelResults", result);
    }


    public override void IncPoint(int value, Action<FirebaseUtil.Result> action)
    {
        // The callback is invoked without a null check, so callers must pass one.
        EncryptedPlayerPrefs.SetInt("Point", Point + value);
        Point += value;
        action(FirebaseUtil.Result.Success);
    }

    public override void DecPoint(int value, Action<FirebaseUtil.Result> action)
    {
        // The stored value never goes below zero: with Point 30 and value 50, 0 is stored.
        EncryptedPlayerPrefs.SetInt("Point", (Point - value < 0)? 0 : Point-value);
        Point -= value;
        action(FirebaseUtil.Result.Success);
    }


    public override void IncScore(int value, Action<FirebaseUtil.Result> action)
    {
        EncryptedPlayerPrefs.SetInt("Score", Score + value);
        Score += value;
        action(FirebaseUtil.Result.Success);
    }

    public override void DecScore(int value, Action<FirebaseUtil.Result> action)
    {
        EncryptedPlayerPrefs.SetInt("Score", (Score - value < 0)? 0 : Score-value);
        Score   -= value;
        action(FirebaseUtil.Result.Success);
    }
}
