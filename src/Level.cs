/// <summary>
/// One puzzle as read from the level data. Cells are indexed [col, row], row 0 at the bottom.
/// </summary>
public class Level
{
    /// <summary>
    /// Gold, Silver and Bronze must stay 1, 2 and 3: callers index arrays with value - 1, and the
    /// database stores the value as a byte.
    /// </summary>
    public enum MedalType
    {
        NotAlloc    = 0,
        Gold        = 1,
        Silver      = 2,
        Bronze      = 3,
        Light       = 4
    }

    public enum LevelGameType
    {
        Complete,
        Connect
    }

    public enum LevelRestrictType
    {
        None,
        Time
    }

    public class CellInfo
    {
        public int  Type;
        public int  SubType;
        public int  Rotate;
        public bool IsUseConnect;
    }

    public int                  LevelNo;
    public int                  Col;
    public int                  Row;
    public CellInfo[,]          Cells;
    public LevelGameType        GameType;
    public LevelRestrictType    RestrictType;
    /// <summary>
    /// Seconds allowed on a Time level.
    /// </summary>
    public int                  RestrictCnt;
    /// <summary>
    /// Used seconds past which Gold drops to Silver (0) and Silver to Bronze (1).
    /// </summary>
    public int[]                Medal       = new int[2];
    public bool                 IsShuffle;
    public bool                 IsRating;
}
