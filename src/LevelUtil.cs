using System;
using UnityEngine;

/// <summary>
/// The level being played, the player's progress store and the level data.
/// </summary>
public class LevelUtil
{
    private static LevelUtil _Instance;

    public static LevelUtil I
    {
        get
        {
            if (_Instance == null)
                _Instance = new LevelUtil();
            return _Instance;
        }
    }

    public int          CurrentLevel        = 1;
    public int          CurrentCityIndex;
    public MyDatabase   MyDatabase;

    // Lines of the "Levels" text asset; line i is level i + 1. Read once.
    private string[]    LevelLines;

    private const int   START_CELL      = 10;
    private const int   FINISH_CELL     = 20;

    /// <summary>
    /// Picks the store on every call, since the player may have signed in or out since the last
    /// one: the remote store for a signed-in player, the local one otherwise.
    /// </summary>
    public void LoadData(Action action)
    {
        if (FirebaseUtil.I.auth.IsSignIn())
            MyDatabase = new MyDatabaseRemote();
        else
            MyDatabase = new MyDatabaseLocal();

        MyDatabase.Load(action);
    }

    /// <summary>
    /// level counts from 1. With isComplete the stored solution is laid over the starting
    /// rotations, and IsUseConnect marks the cells the solution uses.
    /// </summary>
    public Level LoadLevel(int level, bool isComplete)
    {
        if (LevelLines == null)
            LevelLines = Resources.Load<TextAsset>("Levels").text.Replace("\r", string.Empty).Split('\n');

        // Col Row GameType RestrictType RestrictCnt Medal0 Medal1 IsShuffle IsRating Types SubTypes Rotates Solution
        string[] tokens     = LevelLines[level - 1].Trim().Split(' ');

        Level lv            = new Level();
        lv.LevelNo          = level;
        lv.Col              = int.Parse(tokens[0]);
        lv.Row              = int.Parse(tokens[1]);
        lv.GameType         = (Level.LevelGameType)int.Parse(tokens[2]);
        lv.RestrictType     = (Level.LevelRestrictType)int.Parse(tokens[3]);
        lv.RestrictCnt      = int.Parse(tokens[4]);
        lv.Medal[0]         = int.Parse(tokens[5]);
        lv.Medal[1]         = int.Parse(tokens[6]);
        lv.IsShuffle        = tokens[7] == "1";
        lv.IsRating         = tokens[8] == "1";

        string types        = tokens[9];
        string subTypes     = tokens[10];
        string rotates      = tokens[11];
        string solution     = tokens[12];

        lv.Cells            = new Level.CellInfo[lv.Col, lv.Row];
        for (int r = 0; r < lv.Row; ++r)
        {
            for (int c = 0; c < lv.Col; ++c)
            {
                // One character per cell, row by row from row 0.
                int i                   = r * lv.Col + c;
                Level.CellInfo info     = new Level.CellInfo();
                info.Type               = CharToType(types[i]);
                info.SubType            = subTypes[i] - '0';
                info.Rotate             = rotates[i] - '0';

                if (isComplete)
                {
                    // '-' is a cell off the path of a Connect level: it keeps its starting rotation.
                    if (solution[i] != '-')
                        info.Rotate     = solution[i] - '0';
                    // Every cell of a Complete level is used; a Connect level uses its path only.
                    info.IsUseConnect   = (lv.GameType == Level.LevelGameType.Complete || solution[i] != '-');
                }
                lv.Cells[c, r]          = info;
            }
        }

        return lv;
    }

    private int CharToType(char ch)
    {
        if (ch == 'S')
            return START_CELL;
        if (ch == 'F')
            return FINISH_CELL;
        return ch - '0';
    }

    /// <summary>
    /// Zero-based city of a level, 50 levels each: level 50 gives 0 and level 51 gives 1.
    /// </summary>
    public int GetCityIndex(int level)
    {
        return (level - 1) / MyDatabase.LEVEL_PER_CITY;
    }

    /// <summary>
    /// 1-based place of a level in its city: level 62 gives 12.
    /// </summary>
    public int GetLevelInCity(int level)
    {
        return (level - 1) % MyDatabase.LEVEL_PER_CITY + 1;
    }
}
