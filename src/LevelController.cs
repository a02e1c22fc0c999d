/*
 * Drives the level-select screen for one city. Start sets up the music, server, notification,
 * popup and ad helpers. On a cold launch, where LastScene is None, it also starts Firebase, loads
 * the player database and fetches remote config. It then fills the level buttons from the current
 * city, scrolls the grid to the relevant row and fills the popup texts. Every scene change made
 * here sets Global.I.LastScene to LevelScene first, which is how Start and ScrollToCurrent tell a
 * return visit from a first launch. Reward-ad callbacks credit points through
 * LevelUtil.I.MyDatabase and animate the point bar only when the database reports success.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.DynamicLinks;

/// <summary>
/// Start passes this instance to AdMobUtil.Init, so the ad helper can reach the reward handlers
/// below.
/// </summary>
public class LevelController : MonoBehaviour, IRewardEventReceiver
{
    public GameObject		MusicSourcePrefab;
    public GameObject		ServerUtilPrefab;
    public GameObject       NotificationUtilPrefab;
    public GameObject       AdMobUtilPrefab;
    public PopupManager     PopupMngr;
    public GameObject		PopupOption;
    public GameObject		PopupAddPoint;
    public GameObject       PopupQuit;
    public GameObject       PopupRating;

    public PointBar     PointBar;
    public Text         Title;
    public GameObject   ViewParent;
    public ScrollRect   ScrollRect;
    /// <summary>
    /// Hidden from the Inspector because Start fills it with the source returned by Music.Init.
    /// </summary>
    [HideInInspector] public AudioSource  AudioMusic;
    public AudioSource      AudioSound;
    public AudioSource      AudioEffect;
    public AudioClip        AudioAddPoint;
    public ButtonEx	        ButtonSound;
    public ButtonEx	        ButtonMusic;
    public LevelButton[]    LevelButtons;
    /// <summary>
    /// Set when Escape triggers a scene load and cleared by CoBlockBackKey 0.4 s later.
    /// </summary>
    private bool            IsBackKeyPressed;
    /// <summary>
    /// Set by InitCity; ScrollToCurrent reads its beginLevel, so InitCity has to run first.
    /// </summary>
    private City            city;
    /// <summary>
    /// Height of one grid row plus row spacing and top and bottom padding. It stays 0 until
    /// InitCity computes it once from the GridLayoutGroup.
    /// </summary>
    private float           viewHeight;

    /// <summary>
    /// Overwritten in Start from the running platform before Update can read it.
    /// </summary>
    private bool            IsSupportBackSpace  = true;
    public GameObject		FirebaseUtilPrefab;
    public Initializer initializer;

    void Start()
    {
        AudioMusic = Music.Init(MusicSourcePrefab, Music.ClipType.Home);
        ServerUtil.Init(ServerUtilPrefab);
        NotificationUtil.Init(NotificationUtilPrefab, 12, 30, 72);
        PopupManager.Init(PopupMngr);
        AdMobUtil.Init(AdMobUtilPrefab, this);
        Preference.I.SetAudio(AudioMusic, AudioSound, AudioEffect);
        // Escape handling is on only for Android, WebGL, the Windows player and the Windows and
        // macOS editors. On every other platform CheckBackspace returns at once.
        IsSupportBackSpace = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsEditor
                          || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer;
        Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.ScriptOnly);

        // Each scene load in this class first sets LastScene to LevelScene, so this block runs
        // only when the screen is entered fresh.
        if (Global.I.LastScene == Global.SceneType.None)
        {
            FirebaseUtil.Init(FirebaseUtilPrefab, actionRemoteConfig, actionReceiveInvite, actionReceiveDynamicLink);
            LevelUtil.I.LoadData(null);
            
            Initializer initializer = new Initializer();
            initializer.ProcessFetchRemoteConfig();
		}
        // Order matters: InitCity sets city and viewHeight, ScrollToCurrent needs both, and InitUI
        // reads the loaded point total.
        InitSetting();
        InitCity();
        ScrollToCurrent();
        InitUI();
    }
	private void actionRemoteConfig()
	{
	}

	
    private void actionReceiveInvite(FirebaseUtil.Result result, string senderEmail, string senderName)
	{
        
	}
    private void actionReceiveDynamicLink(object sender, ReceivedDynamicLinkEventArgs args)
    {
    }

    void Update()
    {
        CheckBackspace();
    }

    /// <summary>
    /// GetKeyDown is true only on the frame the key goes down, so a held key loads no more
    /// scenes. The IsBackKeyPressed flag and CoBlockBackKey stop repeated scene loads for 0.4 s.
    /// </summary>
    void CheckBackspace()
    {
        if (!IsSupportBackSpace || !Input.GetKeyDown(KeyCode.Escape) || IsBackKeyPressed)
            return;

        GotoHomeScene();

        StartCoroutine(CoBlockBackKey());

        IsBackKeyPressed = true;
    }

       public void GotoHomeScene()
    {
        Global.I.LastScene = Global.SceneType.LevelScene;
        SceneManager.LoadScene("HomeScene");
    }

    IEnumerator CoBlockBackKey()
    {
        yield return new WaitForSeconds(0.4f);

        IsBackKeyPressed = false;
    }

    void InitUI()
    {
        // Dereferences FirebaseUtil.I.auth, so Firebase must already be initialised, as Start does
        // on a cold launch.
        PopupOption.GetComponent<PopupOption>().SetLogin(false, FirebaseUtil.I.auth.state.SignType, FirebaseUtil.I.auth.GetDisplayName(), FirebaseUtil.I.auth.GetEmail());
        InitPoint();
        // The quit popup gets the remote-config link image only when MyGameImageVer is above zero.
        if(Preference.I.MyGameImageVer > 0)
        {
            PopupQuit.GetComponent<PopupQuit>().ShowLinkImage(FirebaseUtil.I.remoteConfig.MyGameImage);
        }
    }

    void InitPoint()
    {
        PointBar.SetPoint(LevelUtil.I.MyDatabase.Point);
        // With format "#,###", 1500 shows as "1,500" and 0 shows as an empty string.
        PopupAddPoint.GetComponent<PopupAddPoint>().Point.text = Preference.I.PointConfig.RewardPoint.ToString("#,###");
        PopupAddPoint.GetComponent<PopupAddPoint>().PointInvite.text = Preference.I.PointConfig.InvitePoint.ToString("#,###");
    }

    void InitSetting()
    {
        PopupManager.I.Init();
        ButtonSound.IsOn    = Preference.I.IsSoundOn;
        ButtonMusic.IsOn    = Preference.I.IsMusicOn;
    }

    void InitCity()
    {
        int index   = LevelUtil.I.CurrentCityIndex;
        GridLayoutGroup gridLayoutGroup = ViewParent.GetComponent<GridLayoutGroup>();
        city        = LevelUtil.I.MyDatabase.Cities[index];
        Title.text  = Lang.I.GetText(city.cityName);
        for (int i = 0; i < LevelButtons.Length; ++i)
        {
            // Button i shows level beginLevel + i. In the third city (beginLevel 101), button 0 is
            // level 101 and button 4 is level 105.
            int     lv = city.beginLevel + i;
            // Only levels strictly below MyLevel have a result to draw, while OnClickLevel also
            // accepts MyLevel itself.
            bool    hasLevelData = lv < LevelUtil.I.MyDatabase.MyLevel;
            LevelButtons[i].size = gridLayoutGroup.cellSize;
            LevelButtons[i].SetLevel(lv, hasLevelData);
            // Each button reports its level back to OnClickLevel.
            LevelButtons[i].OnClickLevel += OnClickLevel;

            if(viewHeight == 0)
            {
                // Example: cell height 200, spacing 20 and padding 10 + 10 give a row height of
                // 240.
                viewHeight  = gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y + gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom;
            }
        }
    }

    void OnClickLevel(int level)
    {
        // Levels above MyLevel are locked, so clicks on them are ignored. MyLevel itself is
        // playable.
        if (LevelUtil.I.MyDatabase.MyLevel < level) return;

        LevelUtil.I.CurrentLevel = level;
        Global.I.LastScene       = Global.SceneType.LevelScene;
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Picks a level offset within the city and scrolls so its row is in view. A cold launch
    /// targets MyLevel, but only when that level is in the displayed city. A return visit targets
    /// LevelUtil.I.CurrentLevel. The offset divided by 2 gives the row, treating the grid as two
    /// cells per row, and row 0 needs no scroll.
    /// </summary>
    void ScrollToCurrent()
    {
        int     index   = LevelUtil.I.GetCityIndex(LevelUtil.I.MyDatabase.MyLevel);
        int     level   = 0;

        if(Global.I.LastScene == Global.SceneType.None)
        {
            if (index != LevelUtil.I.CurrentCityIndex)
                return;

            level   = LevelUtil.I.MyDatabase.MyLevel - city.beginLevel;
        }
        else
        {
            level   = LevelUtil.I.CurrentLevel - city.beginLevel;
        }
       
        int     row     = level / 2;
        if (row == 0)
            return;

        var parent      = ScrollRect.GetComponent<RectTransform>();
        float screenH   = Screen.height;
        // Visible height: the screen height reduced by the ScrollRect's bottom offset
        // (offsetMin.y) and top offset (offsetMax.y, negative when inset).
        float rectH     = screenH - parent.offsetMin.y + parent.offsetMax.y;
        // Scrolls far enough for rows up to row + 2 to fit. Example: viewHeight 240, rectH 1200
        // and offset 20 give row 10, so 2400 − (1200 − 480) = 1680.
        float viewSpace = row * viewHeight - (rectH - viewHeight * 2f);
        if(viewSpace <= 0)
            return;

        // The clamp keeps the content from scrolling past its end: 50 levels at two per row is 25
        // rows. With 240 and 1200 that is 6000 − 1200 = 4800, so 1680 stays.
        float maxDistance = viewHeight * MyDatabase.LEVEL_PER_CITY * 0.5f - rectH;
        if (viewSpace > maxDistance)
            viewSpace   = maxDistance;

        var rect                = ViewParent.GetComponent<RectTransform>();
        // A positive y moves the grid content up inside the scroll view.
        rect.anchoredPosition   = new Vector3(0, viewSpace, 0);
    }

    public void OnUIBackClick()
    {
        Global.I.LastScene       = Global.SceneType.LevelScene;
        SceneManager.LoadScene("HomeScene");
    }

    public void OnUISettingClick()
    {
        PopupManager.I.ShowPopup(PopupOption);
    }

    public void OnUISettingSound()
    {
        // Each toggle flips the stored preference and mirrors the new value on its button.
        Preference.I.IsSoundOn  = !Preference.I.IsSoundOn;
        ButtonSound.IsOn        = Preference.I.IsSoundOn;
    }
    public void OnUISettingMusic()
    {
        Preference.I.IsMusicOn  = !Preference.I.IsMusicOn;
        ButtonMusic.IsOn        = Preference.I.IsMusicOn;
    }

    public void OnUIHideSetting()
    {
    }

    public void OnUIAchieve()
    {
        FirebaseUtil.I.auth.googlePlay.ShowAchievementUI();
    }

    public void OnUILeaderBoard()
    {
        FirebaseUtil.I.auth.googlePlay.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    public void OnUIAddPoint()
    {
        PopupManager.I.ShowPopup(PopupAddPoint);
    }

    public void OnUIRewardAdStart()
    {
        // The add-points popup is hidden before the rewarded ad is shown.
        PopupManager.I.HidePopup(PopupAddPoint);
        AdMobUtil.I.adPointReward.Show();
    }

    /// <summary>
    /// Logs the reward to analytics, then asks the database to add RewardPoint. The sound and the
    /// point-bar animation run only if the callback reports Success; with the remote database that
    /// callback arrives later.
    /// </summary>
    public void OnRewardVideo()
    {
        FirebaseUtil.I.analytics.EventLogRewardAd(Constant.SceneGame, 0, LevelUtil.I.MyDatabase.Point);
        LevelUtil.I.MyDatabase.IncPoint(Preference.I.PointConfig.RewardPoint, result => {
            if (result == FirebaseUtil.Result.Success)
            {
                IncPointEffect(Preference.I.PointConfig.RewardPoint);
            }
        });
    }

    /// <summary>
    /// Same flow as OnRewardVideo, but logs the ad-click event and credits RewardClickPoint.
    /// </summary>
    public void OnRewardVideoClick()
    {
        FirebaseUtil.I.analytics.EventLogRewardAdClick(Constant.SceneGame, 0, LevelUtil.I.MyDatabase.Point);
        LevelUtil.I.MyDatabase.IncPoint(Preference.I.PointConfig.RewardClickPoint, result => {
            if (result == FirebaseUtil.Result.Success)
            {
                IncPointEffect(Preference.I.PointConfig.RewardClickPoint);
            }
        });
    }

    /// <summary>
    /// PointBar.IncPoint changes the bar's own count. The database total has already been raised by
    /// the caller.
    /// </summary>
    void IncPointEffect(int point)
    {
        AudioEffect.PlayOneShot(AudioAddPoint);
        PointBar.IncPoint(point);
    }

    public void OnUISettingPower()
    {
        PopupManager.I.ShowPopup(PopupQuit);
    }

    public void OnUIPowerOff()
    {
        Application.Quit();
    }

    public void OnUIInviteFriend()
    {
    }

    public void OnUIRate()
    {
        PopupMngr.ShowPopup(PopupRating);
    }

    public void OnClosePopupAppRating()
    {
        // The store page opens in the HidePopup callback, after the rating popup closes. Android
        // and the Windows editor get the Android store link, iPhone gets the iOS review link, and
        // other platforms open nothing.
        PopupMngr.HidePopup(PopupRating, () =>
        {
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                Application.OpenURL("market://details?id=com.example.wordpuzzle");
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("itms-apps://itunes.apple.com/app/id0000000000?action=write-review");
            }

        });
    }
}
