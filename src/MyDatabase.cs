/*
 * Abstract player save record shared by the local and remote stores: current level, per-level
 * medal bytes, points, score and a per-city table derived from the level. Subclasses implement
 * Load, Save and the point and score changes. They fill the fields, call InitCityData after
 * loading, and use StrToLevel and LevelToStr to turn LevelResults into a digit string and back.
 */
using System.Linq;
using System.Collections.Generic;

public abstract class MyDatabase
{
    /// <summary>
    /// Highest unlocked level, counting from 1. Levels below it are the ones with recorded results.
    /// </summary>
    public int      MyLevel         = 1;
    /// <summary>
    /// Entry i holds the Level.MedalType of level i + 1, stored as a byte.
    /// </summary>
    public List<byte>        LevelResults    = new List<byte>();
    public int      Point           = Constant.InitialPoint;
    public int      Score;
    public City[]           Cities;

    public const int CITY_CNT       = 8;
    public const int LEVEL_PER_CITY = 50;
    /// <summary>
    /// 8 cities × 50 levels = 400 levels in total.
    /// </summary>
    public const int LEVEL_CNT      = CITY_CNT * LEVEL_PER_CITY;

    public abstract void Load(System.Action action);
    public abstract void Save();

    public abstract void IncPoint(int value, System.Action<FirebaseUtil.Result> action);
    public abstract void DecPoint(int value, System.Action<FirebaseUtil.Result> action);
    public abstract void IncScore(int value, System.Action<FirebaseUtil.Result> action);
    public abstract void DecScore(int value, System.Action<FirebaseUtil.Result> action);
    public string strPoint
    {
        get
        {
            // Zero is special-cased because "#,###" formats 0 as an empty string.
            if (Point == 0) return "0";
            return Point.ToString("#,###");
        }
    }

    public bool IsFinished()
    {
        // True only once a result is recorded for all 400 levels.
        return LevelResults.Count == LEVEL_CNT;
    }

    public void InitCityData()
    {
        string[] cityNames = {
                                "ID_EGYPT", 
                                "ID_MAYA",      
                                "ID_INCA",      
                                "ID_NASCA",
                                "ID_INDIA",      
                                "ID_ROMA",
                                "ID_GREECE",      
                                "ID_BABYLONIA"
                        };

        Cities          = new City[CITY_CNT];
        // Hands out MyLevel to the cities 50 at a time. With MyLevel 120, cities 0 and 1 get
        // completeLevel 50, city 2 gets 20 and the rest get 0. beginLevel runs 1, 51, 101 and so
        // on.
        int level       = MyLevel;

        for (int i = 0; i < CITY_CNT; ++i)
        {
            Cities[i]               = new City();
            Cities[i].cityName      = cityNames[i];
            Cities[i].beginLevel    = 1 + i * LEVEL_PER_CITY;

            if (level >= LEVEL_PER_CITY)
            {
                Cities[i].completeLevel = LEVEL_PER_CITY;
                level                   -= LEVEL_PER_CITY;
            }
            else
            {
                Cities[i].completeLevel = level;
                level                   = 0;
            }
        }
    }

    /// <summary>
    /// Appends to LevelResults without clearing it. '1' maps to Gold, '2' to Silver and any other
    /// character to Light, so "12x" yields Gold, Silver, Light.
    /// </summary>
    protected void StrToLevel(string sLevelResults)
    {
        int cnt     = sLevelResults.Length;
        for(int i = 0; i < cnt; ++i)
        {
            if (sLevelResults[i] == '1')
                LevelResults.Add((byte)Level.MedalType.Gold);
            else if (sLevelResults[i] == '2')
                LevelResults.Add((byte)Level.MedalType.Silver);
            else
                LevelResults.Add((byte)Level.MedalType.Light);
        }
    }
    
    protected string LevelToStr()
    {
        string  sLevelResults   = string.Empty;
        // Writes at most MyLevel − 1 entries, each as its byte's decimal text, one after another
        // with no separator.
        int     cnt             = MyLevel - 1;
        cnt                     = System.Math.Min(cnt, LevelResults.Count);
        for(int i = 0; i < cnt; ++i)
        {
            sLevelResults+= LevelResults[i].ToString();
        }

        return sLevelResults;
    }

    public Level.MedalType GetLevelMedal(int level)
    {
        // Takes a level number from 1. Levels past the end of the recorded list return NotAlloc.
        int index   = level - 1;
        if (index < LevelResults.Count)
            return (Level.MedalType)LevelResults[index];

        return Level.MedalType.NotAlloc;
    }

    public void SetLevelMedal(int level, Level.MedalType medal)
    {
        int index   = level - 1;
        // Overwrites an existing entry and appends only for the very next level. With 5 entries,
        // level 6 is appended and level 8 is ignored.
        if (index < LevelResults.Count)
            LevelResults[index] = (byte)medal;
        else if(index == LevelResults.Count)
            LevelResults.Add((byte)medal);
    }
}
