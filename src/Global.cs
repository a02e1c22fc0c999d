/// <summary>
/// State kept across scenes. LastScene stays None until a scene has been left, so a scene that
/// sees None knows it is the first one of this launch.
/// </summary>
public class Global
{
    public enum SceneType
    {
        None,
        HomeScene,
        LevelScene,
        GameScene
    }

    private static Global _Instance;

    public static Global I
    {
        get
        {
            if (_Instance == null)
                _Instance = new Global();
            return _Instance;
        }
    }

    public SceneType    LastScene       = SceneType.None;
    public bool         IsWideScreen;
    public int          ProgramVersion;
}
