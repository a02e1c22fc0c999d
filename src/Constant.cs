/*
 * Holds shared constant keys: remote-config parameter names, analytics event and parameter names,
 * realtime-database field names, a starting point amount and an achievement/leaderboard
 * identifier. In the code shown, only SignType is read, by SignInState.
 */
using UnityEngine;

public class Constant
{
    //ReadConfig
    public const string SignType = "SignType";
    public const string ParameterAdDisplaySecond = "ad_display_second";
    public const string ParameterAdRandomBase = "ad_random_base";
    public const string ParameterPointInfo = "point_info";
    public const string ParameterInviteInfo = "invite_info";
    public const string ParameterMyGameImageVersion = "my_game_image_version";
    public const string ParameterMyGameImageUrl = "my_game_image_url";
    public const string ParameterMyGamesLink = "my_games_link";
    public const string ParameterNotifyHour = "notify_hour";
    public const string ParameterNotifyMinute = "notify_minute";
    public const string ParameterNotifyIntervalHour = "notify_interval_hour";
    public const string ParameterIsWriteResultLog = "is_write_result_log";
    public const string ParameterServerUrl = "server_url";
    public const string ParameterAdStartLevel = "ad_start_level";

    //Analytics event
	public const string EventLevelFail = "level_fail";
    public const string EventAd = "ad";
    public const string ParameterSceneType = "scene_type";
    public const string SceneHome = "home";
    /// <summary>
    /// SceneLevel and ParameterLevel hold the same string "level". One names a scene value and the
    /// other names an event parameter.
    /// </summary>
    public const string SceneLevel = "level";    
    public const string SceneGame = "game";
    public const string ParameterLevel = "level";

    public const string EventRewardAd = "reward_ad";
    public const string EventRewardAdClick = "reward_ad_click";
    public const string EventRewardInvite = "reward_invite";
    public const string EventRewardInviteClick = "reward_invite_click";

    //Realtime database
    public const string FieldUsers = "users";
    public const string FieldMyLevel = "MyLevel";
    public const string FieldPoint = "Point";    
    public const string FieldScore = "Score";
    public const string FieldLevelResults = "LevelResults";
    /// <summary>
    /// Kept beside the database field names. How it is applied is not set here.
    /// </summary>
    public const int InitialPoint = 100;

    //Achivements, LeaderBaord
    public const string FieldGameID = "infiniteLoopAdv";
}
