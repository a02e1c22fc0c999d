/*
 * Drives the home screen: on first entry it subscribes to the Initializer's events and starts it;
 * on a return from another scene it refreshes the sign-in display and rebuilds the UI from level
 * data already loaded. Every path that changes the account ends the same way: a provider sign-in,
 * account creation, sign-out or deletion refreshes the option popup's login info and calls
 * LoadLevelDataAndInitUI. That method loads the level data before InitUI enables the buttons, city
 * list and point bar. The provider login handlers share one sequence: PreLogin locks the login
 * popup and shows the sand clock, the provider call runs, and PostLogin restores the popup and
 * chooses what follows from the result. PopupLogin.IsFirstTryLogin decides whether a finished
 * login resumes the Initializer or only reloads data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

using LitJson;

/// <summary>
/// Passes itself to AdMobUtil.Init in Start; OnRewardVideo and OnRewardVideoClick add points to the
/// database and animate the point bar only when that update succeeds.
/// </summary>
public class HomeController : MonoBehaviour, IRewardEventReceiver
{
    [System.Serializable]
    public enum LoginState
    {
        TryLogin,           // 로그인 시도중
        TryLoginEmail,      // 이메일로그인 시도중
        EmailReset,         // 이메일 암호 재설정
        EmailResetResult,   // 암호 재설정 결과확인
        EmailCreateAccount, // 이메일 계정 생성
        DeleteAccount,      // 계정삭제
        LoginFail,          // 로그인 실패
        LoginComplete,      // 로그인 완료
    };

    /// <summary>
    /// Copied into Global.I.ProgramVersion in Start.
    /// </summary>
    public int version;

    public GameObject ServerUtilPrefab;
    public GameObject NotificationUtilPrefab;
    public GameObject AdMobUtilPrefab;
    public GameObject MusicSourcePrefab;

    public PopupManager PopupMngr;
    public RectTransform Canvas;
    public GameObject   CityBtnPrefab;
    public GameObject   CityBtnParent;
    /// <summary>
    /// Each entry needs a CityBtn component, and its position in the array becomes its city index;
    /// InitCityButtons enables the entries up to the player's current city.
    /// </summary>
    public GameObject[] CityBtns;

    public Text   StartText;
    public GameObject   CommingSoon;
    public Button ButtonStart;

    /// <summary>
    /// Start replaces any value set in the inspector with the source returned by Music.Init.
    /// </summary>
    [HideInInspector]
    public AudioSource AudioMusic;
    public AudioSource AudioSound;
    public AudioSource AudioEffect;
    public AudioClip   AudioAddPoint;

    public ButtonEx ButtonSound;
    public ButtonEx ButtonMusic;

    public GameObject PopupOption;
    public GameObject PopupQuit;
    public GameObject PopupLogin;
    public GameObject PopupEmailLogin;
    public GameObject PopupEmailCreate;
    public GameObject PopupEmailReset;
    public GameObject PopupEmailResetResult;
    public GameObject PopupMessage;
    public GameObject PopupConfirm;
    public GameObject PopupAddPoint;
    public GameObject PopupRating;

    public PointBar PointBar;

    /// <summary>
    /// True from the moment an Escape press is handled until CoBlockBackKey clears it 0.4 seconds
    /// later.
    /// </summary>
    private bool IsBackKeyPressed;

    public Text VersionText;
    public Initializer Initializer;

    /// <summary>
    /// Recomputed in Start from the platform, so Escape is ignored on platforms outside that list,
    /// such as iPhone players.
    /// </summary>
    private bool IsSupportBackSpace = true;

    public void Start()
    {
        IsSupportBackSpace = Application.platform == RuntimePlatform.Android
                          || Application.platform == RuntimePlatform.WebGLPlayer
                          || Application.platform == RuntimePlatform.WindowsEditor
                          || Application.platform == RuntimePlatform.OSXEditor
                          || Application.platform == RuntimePlatform.WindowsPlayer;
        // Only Log-level messages lose the engine part of their stack trace; warnings and errors
        // keep their setting.
        Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.ScriptOnly);

        // Height divided by width of the canvas. A canvas 720 wide and 1280 high gives about 1.78,
        // above the threshold, so the layout stays as is. One 1080 wide and 1440 high gives about
        // 1.33, which marks the screen wide and moves the city buttons' parent to a fixed y.
        float ratio = Canvas.rect.height / Canvas.rect.width;
        if (ratio < 1.4907408f)
        {
            Global.I.IsWideScreen = true;
            Vector2 pos = CityBtnParent.GetComponent<RectTransform>().anchoredPosition;
            pos.y = -287.35f;
            CityBtnParent.GetComponent<RectTransform>().anchoredPosition = pos;
        }

        Global.I.ProgramVersion = version;

        // The service helpers are created before PopupManager and the audio preferences; the sound
        // and music buttons then mirror the stored settings.
        ServerUtil.Init(ServerUtilPrefab);
        AudioMusic = Music.Init(MusicSourcePrefab, Music.ClipType.Home);
        AdMobUtil.Init(AdMobUtilPrefab, this);

        PopupManager.Init(PopupMngr);

        // 설정에 있던 사운드 음소거
        Preference.I.SetAudio(AudioMusic, AudioSound, AudioEffect);
        ButtonSound.IsOn = Preference.I.IsSoundOn;
        ButtonMusic.IsOn = Preference.I.IsMusicOn;

        PopupConfirm popupConfirm = PopupConfirm.GetComponent<PopupConfirm>();
        // OnConfirm handles both confirmations raised by OnUISignOut and OnUIDeleteAccount, told
        // apart by their mode.
        popupConfirm.OnConfirm += OnConfirm;

        //
        // 최초 호출 시점이면 초기화 함수 호출한다.
        //
        if ( Global.I.LastScene == Global.SceneType.None )
        {
            // LastScene is None only while no scene has set it; OnCityClick and OnUIStartClick set
            // it to HomeScene, so coming back here skips the Initializer and its events.
            Initializer.OnFirstLogin            += OnFirstLogin;
            Initializer.OnInitializeComplete    += OnInitializeComplete;
            Initializer.OnErrorReadDatabase     += OnErrorReadDatabase;
            Initializer.OnUpdateSignInInfo      += OnUpdateSignInInfo;
            Initializer.OnRemoteConfigFetchFinish += OnRemoteConfigFetchFinish;


            Initializer.InitStart();
        }
        else
        {
            // After a return the level data is already in memory, so the UI is built without
            // loading it again.
            OnUpdateSignInInfo();
            LoadLevelDataAndInitUI(false);
        }
    }

    /// <summary>
    /// Raised by the Initializer. Marking the popup as a first try makes both closing it and a
    /// successful login resume the Initializer, in OnUICloseLogin and PostLogin.
    /// </summary>
    void OnFirstLogin()
    {
        PopupLogin popupLogin = PopupLogin.GetComponent<PopupLogin>();
        popupLogin.IsFirstTryLogin = true;
        PopupManager.I.ShowPopup(PopupLogin);
    }

    //
    // 원격 설정값 로딩 완료후 처리
    //
    void OnRemoteConfigFetchFinish()
    {
        // The notification hour, minute and interval are read from Preference only at this point,
        // after the remote config fetch has finished.
        NotificationUtil.Init(
                NotificationUtilPrefab,
                Preference.I.NotifyHour,
                Preference.I.NotifyMinute,
                Preference.I.NotifyIntervalHour);
    }

    //
    // Firebase 초기화 완료 후 처리할 함수 등록됨
    //
    void OnInitializeComplete()
    {
        // Uses the default isLoadData of true, so the level data is loaded before the UI is built.
        LoadLevelDataAndInitUI();
    }

    //
    // 데이터베이스 에러 후 처리
    //
    void OnErrorReadDatabase()
    {
        PopupManager.I.ShowMessage( "ID_DATABASE_READ_ERROR" );
    }

    //
    // 로그인 결과 갱신
    //
    void OnUpdateSignInInfo()
    {
        PopupOption popupOption = PopupOption.GetComponent<PopupOption>();

        // The first argument is always true; the sign type, name and email come from the current
        // auth state, which is why this same call follows sign-in, sign-out and deletion.
        popupOption.SetLogin(true, FirebaseUtil.I.auth.state.SignType, FirebaseUtil.I.auth.GetDisplayName(), FirebaseUtil.I.auth.GetEmail());
    }

    // 로그아웃 함수
    void OnConfirm(PopupConfirm.ConfirmMode mode)
    {
        // Modes other than Logout and DeleteAccount do nothing.
        switch (mode)
        {
        case global::PopupConfirm.ConfirmMode.Logout:
            // After sign-out the sign-in info is refreshed and the level data reloaded, so the
            // screen reflects the signed-out account.
            FirebaseUtil.I.auth.SignOut();

            OnUpdateSignInInfo();
            PopupManager.I.HidePopup(PopupConfirm);
            PopupManager.I.ShowMessage("ID_SIGNOUT_COMPLETE");

            LoadLevelDataAndInitUI();
            break;
        case global::PopupConfirm.ConfirmMode.DeleteAccount:
            PopupConfirm popupConfirm = PopupConfirm.GetComponent<PopupConfirm>();

            // The sand clock and the disabled confirm controls block a second confirmation while
            // the deletion runs; the callback restores both before hiding the popup, whatever the
            // result.
            PopupManager.I.ShowSandClock(true);
            popupConfirm.EnableObjects(false);

            // The email sign-in object is readied before its DeleteAccount is called, as in the
            // other email handlers.
            FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Email);
            FirebaseUtil.I.auth.email.DeleteAccount((FirebaseUtil.Result result, string message) => {
                PopupManager.I.ShowSandClock(false);
                popupConfirm.EnableObjects(true);
                PopupManager.I.HidePopup(PopupConfirm);
                if ( result == FirebaseUtil.Result.Success )
                {
                    PopupManager.I.ShowMessage("ID_ACCOUNT_DELETED");
                    OnUpdateSignInInfo();
                    LoadLevelDataAndInitUI();
                }
                else
                {
                    // The localized retry text and the returned error message are joined by a
                    // newline.
                    PopupManager.I.ShowMessage(Lang.I.GetText("ID_FAILED_RETRY") + System.Environment.NewLine + message);
                }
            });

            break;
        default: break;
        }
    }

    #region 뒤로가기키 및 백버튼 처리
	//
	// 뒤로가기키 처리루틴
	//
	void Update()
	{
		CheckBackspace();	// 뒤로가기 키 체크
	}
	
	//
	// 윈도우 등에서 Escape키 눌림 체크
	// 엑션은 팝업을 열어둔 경우 팝업을 닫고,
	// 아니면 종료 팝업을 띄워준다.
	//
	void CheckBackspace()
	{
		// GetKeyDown is true only on the frame the key goes down, so a press that is held acts
		// once. IsBackKeyPressed and the 0.4 s coroutine keep quick presses apart as well.
		if ( IsSupportBackSpace && Input.GetKeyDown(KeyCode.Escape) && IsBackKeyPressed == false)
		{
			// The top popup is closed first; the login prompt closes as its close button does, so a
			// first launch still finishes start-up. The quit popup appears only when no popup was open.
			bool isClosePopup = PopupManager.I.PeekPopup() == PopupLogin;
			if ( isClosePopup )
				OnUICloseLogin();
			else
				isClosePopup = PopupManager.I.CloseTopPopup();

            // 최상위 팝업이 아무것도 없는 경우
			if ( isClosePopup == false )
			{
                PopupManager.I.ShowPopup(PopupQuit);
			}
			// StartCoroutine runs only up to the first wait, so the flag set on the next line
			// stays true for the whole 0.4 seconds.
			StartCoroutine(CoBlockBackKey());
			IsBackKeyPressed = true;
		}
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so the block lasts longer when Time.timeScale is below 1.
	/// </summary>
	private IEnumerator CoBlockBackKey()
	{
		yield return new WaitForSeconds (0.4f);
		IsBackKeyPressed = false;
	}
    #endregion

    /// <summary>
    /// With isLoadData true, the city data and the UI are built inside LevelUtil's load callback,
    /// so nothing is enabled until the load finishes. With false, the data already held by
    /// LevelUtil is used at once.
    /// </summary>
    void LoadLevelDataAndInitUI(bool isLoadData = true)
    {
        if ( isLoadData )
        {
            // 레벨 정보 로딩
            LevelUtil.I.LoadData(() => {
                LevelUtil.I.MyDatabase.InitCityData();
                InitUI();
            });
        }
        else
        {
            LevelUtil.I.MyDatabase.InitCityData();
            InitUI();
        }
    }

    //
    // UI 초기화 함수
    //
    void InitUI()
    {
        // Runs after every data load or reload; it makes the main controls visible and removes the
        // progress bar.
        ButtonStart.gameObject.SetActive(true);
        CityBtnParent.SetActive(true);
        PointBar.gameObject.SetActive(true);

        PopupManager.I.ShowProgressBar(false);

        // The coming-soon banner is shown when the database reports that it is finished.
        CommingSoon.SetActive( LevelUtil.I.MyDatabase.IsFinished() );

        ButtonStart.interactable = true;

        InitCityButtons();
        InitPoint();

        // A positive image version in Preference makes the quit popup show the image from the
        // remote config.
        if ( Preference.I.MyGameImageVer > 0 )
        {
            PopupQuit.GetComponent<PopupQuit>().ShowLinkImage(FirebaseUtil.I.remoteConfig.MyGameImage);
        }
    }

    // 
    // 포인트 초기화
    //
    void InitPoint()
    {
        PointBar.SetPoint(LevelUtil.I.MyDatabase.Point);
        // The format "#,###" turns 1500 into "1,500", but 0 into an empty string, because the
        // pattern has no required digit.
        PopupAddPoint.GetComponent<PopupAddPoint>().Point.text = Preference.I.PointConfig.RewardPoint.ToString("#,###");
        PopupAddPoint.GetComponent<PopupAddPoint>().PointInvite.text = Preference.I.PointConfig.InvitePoint.ToString("#,###");
    }

    // 도시 버튼 초기화 및 활성 비활성처리
    public void InitCityButtons()
    {
        // Index of the city that holds the player's level. With maxOpenCity 2, buttons 0, 1 and 2
        // are interactable and the rest are locked.
        int maxOpenCity = LevelUtil.I.GetCityIndex(LevelUtil.I.MyDatabase.MyLevel);

        for (int i=0 ; i<CityBtns.Length ; ++i)
        {
            GameObject btnGo = CityBtns[i];
            CityBtn cityBtn  = btnGo.GetComponent<CityBtn>();
            // The array position becomes the index that the button passes back to OnCityClick.
            cityBtn.SetCityIndex(i);
            // InitUI runs again after a sign-in, sign-out or reload, so the handler is added once.
            cityBtn.OnCityClick -= OnCityClick;
            cityBtn.OnCityClick += OnCityClick;

            bool isOpenCity = (i <= maxOpenCity);
            cityBtn.SetInteractable( isOpenCity );
        }
        // Produces text such as "{city name} - {level in city}"; Cities must contain the entry at
        // maxOpenCity.
        StartText.text = string.Format("{0} - {1}",Lang.I.GetText(LevelUtil.I.MyDatabase.Cities[maxOpenCity].cityName), LevelUtil.I.GetLevelInCity(LevelUtil.I.MyDatabase.MyLevel));
    }

    public void OnCityClick(int cityIndex)
    {
        // The chosen city is stored in LevelUtil before LevelScene loads; LastScene makes Start
        // skip the Initializer when this scene is entered again.
        LevelUtil.I.CurrentCityIndex = cityIndex;
        Global.I.LastScene = Global.SceneType.HomeScene;
        SceneManager.LoadScene("LevelScene");
    }

    #region UI 이벤트 처리
    public void OnUIStartClick()
    {
        // Goes straight to the player's current level, setting both the level and its city in
        // LevelUtil before GameScene loads.
        Global.I.LastScene = Global.SceneType.HomeScene;
        LevelUtil.I.CurrentLevel = LevelUtil.I.MyDatabase.MyLevel;
        LevelUtil.I.CurrentCityIndex = LevelUtil.I.GetCityIndex(LevelUtil.I.MyDatabase.MyLevel);

        SceneManager.LoadScene("GameScene");
    }
    public void OnUISettingClick()
    {
        PopupManager.I.ShowPopup(PopupOption);
    }
    public void OnUISettingPower()
    {
        PopupManager.I.ShowPopup(PopupQuit);
    }
    public void OnUIPowerOff()
    {
        Application.Quit();
    }
    public void OnUISettingSound()
    {
        Preference.I.IsSoundOn = !Preference.I.IsSoundOn;
        // The button shows the value read back from Preference after the toggle.
        ButtonSound.IsOn = Preference.I.IsSoundOn;
    }
    public void OnUISettingMusic()
    {
        Preference.I.IsMusicOn = !Preference.I.IsMusicOn;
        ButtonMusic.IsOn = Preference.I.IsMusicOn;
    }
    public void OnUIHideSetting()
    {
        PopupManager.I.HidePopup(PopupOption);
    }

    /// <summary>
    /// Used by the close button and by Escape. On a first-launch prompt the flag is cleared and
    /// initialization finishes without a sign-in, so the app starts signed out.
    /// </summary>
    public void OnUICloseLogin()
    {
        PopupLogin popupLogin = PopupLogin.GetComponent<PopupLogin>();
        if ( popupLogin.IsFirstTryLogin )
        {
            // 최초 로그인 창 로그인 취소시 초기화 진행
            popupLogin.IsFirstTryLogin = false;
            Initializer.InitComplete();
        }

        PopupManager.I.HidePopup(PopupLogin);
    }

    //
    // 로그인 시도하기 전 객체들을 초기화한다.
    //
    public void PreLogin(bool isShowSandClock = true)
    {
        // The sand clock is optional so that callers who show it themselves can skip it; the login
        // popup's controls are always disabled.
        if (isShowSandClock)
        {
            PopupManager.I.ShowSandClock(true);
        }

        PopupLogin popupLogin = PopupLogin.GetComponent<PopupLogin>();
        popupLogin.EnableObjects(false);
    }

    /// <summary>
    /// Undoes PreLogin and then acts on the result. Success hides the login popup, refreshes the
    /// sign-in info, reloads data and shows a success message. Fail shows the provider's message
    /// under the localized failure text. Cancel and any other result only restore the popup.
    /// </summary>
    public void PostLogin(FirebaseUtil.Result result, string message, bool isShowSandClock = true)
    {
        if ( isShowSandClock )
        PopupManager.I.ShowSandClock(false);

        PopupLogin popupLogin = PopupLogin.GetComponent<PopupLogin>();
        popupLogin.EnableObjects(true);

        switch ( result )
        {
        case FirebaseUtil.Result.Success:
            PopupManager.I.HidePopup(PopupLogin);
            OnUpdateSignInInfo();

            // 로그인 성공하면 DB에서 자료 읽은 후 하위 초기화
            if ( popupLogin.IsFirstTryLogin )
            {
                // On first launch the Initializer continues from its ReadDatabase step instead of
                // this method loading the level data itself.
                Initializer.ProcessInitialize(Initializer.InitState.ReadDatabase);
            }
            else
            {
                LoadLevelDataAndInitUI();
            }
            PopupManager.I.ShowMessage("ID_LOGIN_SUCCESS_MESSAGE");
            break;
        case FirebaseUtil.Result.Fail:
            // 결과 창 로딩
            PopupMessage.GetComponent<PopupMessage>().SetMessage(Lang.I.GetText("ID_LOGIN_FAIL_MESSAGE") + System.Environment.NewLine + message);
            PopupManager.I.ShowPopup(PopupMessage);
            break;
        case FirebaseUtil.Result.Cancel:
            break;
        default:
            break;
        }
    }

    public void OnUILoginGoogle()
    {
        PreLogin();

        // Each provider handler readies its sign-in type on the shared auth object before calling
        // that provider's SignIn, and every result goes through PostLogin.
        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Google);
        FirebaseUtil.I.auth.google.SignIn((FirebaseUtil.Result result, string message) => {
            PostLogin(result, message);
        });
    }

    public void OnUILoginGooglePlay()
    {
        PreLogin();

        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.GooglePlay);
        FirebaseUtil.I.auth.googlePlay.SignIn((FirebaseUtil.Result result, string message) => {
            PostLogin(result, message);
        });
    }

    public void OnUILoginFacebook()
    {
        PreLogin();

        // Facebook's SignIn is started only from the callback of CheckAndReadySignIn; the isInit
        // value is not checked.
        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Facebook, (bool isInit) => {
            FirebaseUtil.I.auth.facebook.SignIn((FirebaseUtil.Result result, string message) => {
                PostLogin(result, message);
            });
        });
    }

    public void OnUILoginTwitter()
    {
        PreLogin();

        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Twitter);
        FirebaseUtil.I.auth.twitter.SignIn((FirebaseUtil.Result result, string message) => {
            PostLogin(result, message);
        });
    }

    public void OnUILoginEmailPopup()
    {
        PopupEmailLogin popupEmailLogin = PopupEmailLogin.GetComponent<PopupEmailLogin>();
        popupEmailLogin.ClearInput();
        PopupManager.I.ShowPopup(PopupEmailLogin);
    }

    public void OnUICreateEmailAccountPopup()
    {
        PopupEmailCreate popupEmailCreate = PopupEmailCreate.GetComponent<PopupEmailCreate>();
        popupEmailCreate.ClearInput();
        PopupManager.I.ShowPopup(PopupEmailCreate);
    }

    public void OnUILoginAnonymous()
    {
        PreLogin();

        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Anonymous);
        // The display name is set to the localized anonymous label before PostLogin refreshes the
        // option popup, whatever the result.
        FirebaseUtil.I.auth.anonymous.SignIn((FirebaseUtil.Result result, string message) => {
            FirebaseUtil.I.auth.SetDisplayName(Lang.I.GetText("ID_ANONYMOUS"));
            PostLogin(result, message);
        });
    }

    public void OnUIDeleteAccount()
    {
        // The user's answer reaches OnConfirm with mode DeleteAccount.
        PopupManager.I.Confirm("ID_DELETE_ACCOUNT_PROMPT", global::PopupConfirm.ConfirmMode.DeleteAccount);
        
    }

    public void OnUISignInPopup()
    {
        PopupLogin popupLogin = PopupLogin.GetComponent<PopupLogin>();
        popupLogin.IsFirstTryLogin = false;
        PopupManager.I.ShowPopup(PopupLogin);
    }

    public void OnUISignOut()
    {
        PopupManager.I.Confirm("ID_SIGNOUT_PROMPT", global::PopupConfirm.ConfirmMode.Logout);
    }

    /// <summary>
    /// The address typed in the email login popup is carried over only when it is non-empty and
    /// contains '@'; otherwise the reset field starts empty.
    /// </summary>
    public void OnUIForgetPasswdPopup()
    {
        string email = PopupEmailLogin.GetComponent<PopupEmailLogin>().Email.text;
        if ( string.IsNullOrEmpty(email) == false && email.Contains("@") )
        {
            PopupEmailReset.GetComponent<PopupEmailReset>().Email.text = email;
        }
        else
        {
            PopupEmailReset.GetComponent<PopupEmailReset>().Email.text = string.Empty;
        }

        PopupManager.I.ShowPopup(PopupEmailReset);
    }

    public void OnUIEmailSignIn()
    {
        PopupEmailLogin popupEmailLogin = PopupEmailLogin.GetComponent<PopupEmailLogin>();

        // Both fields are trimmed, so input made only of spaces counts as empty and shows the
        // matching message.
        string email = popupEmailLogin.Email.text.Trim();
        string passwd = popupEmailLogin.Passwd.text.Trim();
        if ( string.IsNullOrEmpty(email) )
        {
            PopupManager.I.ShowMessage("ID_EMPTY_EMAIL");
            return;
        }

        if ( string.IsNullOrEmpty(passwd) )
        {
            PopupManager.I.ShowMessage("ID_EMPTY_PWSSWD");
            return;
        }

        // The sand clock is not shown by PreLogin: it appears below, once the input checks have
        // passed, and so does the locking of the login popup.
        PreLogin(false);
        popupEmailLogin.EnableObjects(false);
        PopupManager.I.ShowSandClock(true);
        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Email);

        // PostLogin is told to leave the sand clock alone because it is hidden here first; on
        // failure the email popup stays open for another try.
        FirebaseUtil.I.auth.email.SignIn(email, passwd, (FirebaseUtil.Result result, string message) => {
            popupEmailLogin.EnableObjects(true);
            PopupManager.I.ShowSandClock(false);

            if ( result == FirebaseUtil.Result.Success )
            {
                PopupManager.I.HidePopup(PopupEmailLogin);
            }
            PostLogin(result, message, false);
        });
    }

    public void OnUIResetEmail()
    {
        PopupEmailReset popupEmailReset = PopupEmailReset.GetComponent<PopupEmailReset>();

        string email = popupEmailReset.Email.text.Trim();
        if ( string.IsNullOrEmpty(email) )
        {
            PopupManager.I.ShowMessage("ID_EMPTY_EMAIL");
            return;
        }

        popupEmailReset.EnableObjects(false);
        PopupManager.I.ShowSandClock(true);
        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Email);

        // On success the reset popup is replaced by the result popup showing the address; on
        // failure the reset popup stays open with its controls re-enabled.
        FirebaseUtil.I.auth.email.ResetPassword(email, (FirebaseUtil.Result result, string message) => {
            popupEmailReset.EnableObjects(true);
            PopupManager.I.ShowSandClock(false);

            if ( result == FirebaseUtil.Result.Success )
            {
                PopupManager.I.HidePopup(PopupEmailReset);
                PopupEmailResetResult popupEmailResetResult = PopupEmailResetResult.GetComponent<PopupEmailResetResult>();
                popupEmailResetResult.SetEmail(email);
                PopupManager.I.ShowPopup(PopupEmailResetResult);
            }
            else
            {
                PopupManager.I.ShowMessage(Lang.I.GetText("ID_FAILED_RETRY") + System.Environment.NewLine + message);
            }
        });
    }

    public void OnUICreateEmail()
    {
        PopupEmailCreate popupEmailCreate = PopupEmailCreate.GetComponent<PopupEmailCreate>();

        // Name, email and password are checked in that order, and only the first empty one is
        // reported.
        string name = popupEmailCreate.Name.text.Trim();
        string email = popupEmailCreate.Email.text.Trim();
        string passwd = popupEmailCreate.Passwd.text.Trim();
        if ( string.IsNullOrEmpty(name) )
        {
            PopupManager.I.ShowMessage("ID_EMPTY_NAME");
            return;
        }

        if ( string.IsNullOrEmpty(email) )
        {
            PopupManager.I.ShowMessage("ID_EMPTY_EMAIL");
            return;
        }

        if ( string.IsNullOrEmpty(passwd) )
        {
            PopupManager.I.ShowMessage("ID_EMPTY_PWSSWD");
            return;
        }

        PopupManager.I.ShowSandClock(true);
        popupEmailCreate.EnableObjects(false);
        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Email);

        FirebaseUtil.I.auth.email.CreateAccount(email, passwd, name, (FirebaseUtil.Result result, string message) => {
            PopupManager.I.ShowSandClock(false);
            popupEmailCreate.EnableObjects(true);

            if ( result == FirebaseUtil.Result.Success )
            {
                // 계정 생성 성공하면 email, passwd 채워주고
                // 성공 메시지 제공
                PopupManager.I.HidePopup(PopupEmailCreate);
                PopupManager.I.HidePopup(PopupLogin);

                // The name typed in the form becomes the display name only when the new account
                // has none.
                if ( string.IsNullOrEmpty( FirebaseUtil.I.auth.GetDisplayName() ) )
                {
                    FirebaseUtil.I.auth.SetDisplayName(popupEmailCreate.Name.text.Trim());
                }
                // The email login form is filled with the new credentials.
                PopupEmailLogin.GetComponent<PopupEmailLogin>().SetInput(email, passwd);
                OnUpdateSignInInfo();
                // The new account's data is read as after any sign-in (see PostLogin).
                if ( PopupLogin.GetComponent<PopupLogin>().IsFirstTryLogin )
                    Initializer.ProcessInitialize(Initializer.InitState.ReadDatabase);
                else
                    LoadLevelDataAndInitUI();

                PopupManager.I.ShowMessage("ID_EMAIL_ACCOUNT_CREATED");
            }
            else
            {
                PopupManager.I.ShowMessage(Lang.I.GetText("ID_FAIL_TO_CREATE_EMAIL_ACCOUNT") + System.Environment.NewLine + message);
            }
        });
    }

    public void OnUIAchieve()
    {
        FirebaseUtil.I.auth.googlePlay.ShowAchievementUI();
    }

    public void OnUILeaderBoard()
    {
        FirebaseUtil.I.auth.googlePlay.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
    }

    public void OnUIAddPoint()
    {
        PopupManager.I.ShowPopup(PopupAddPoint);
    }

    public void OnUIRewardAdStart()
    {
        PopupManager.I.HidePopup(PopupAddPoint);
        // The add-point popup is hidden before the rewarded ad is shown.
        AdMobUtil.I.adPointReward.Show();
    }

    /// <summary>
    /// Logs the reward to analytics with the point total from before the reward, then adds the
    /// configured reward. The sound and the point-bar increase follow only when the database update
    /// succeeds.
    /// </summary>
    public void OnRewardVideo()
    {
        FirebaseUtil.I.analytics.EventLogRewardAd(Constant.SceneGame, 0, LevelUtil.I.MyDatabase.Point);
        LevelUtil.I.MyDatabase.IncPoint( Preference.I.PointConfig.RewardPoint, (FirebaseUtil.Result result) => {
            if ( result == FirebaseUtil.Result.Success )
            {
                IncPointEffect(Preference.I.PointConfig.RewardPoint);
            }
        });
    }

    // 클릭 형식 광고로 포인트 획득
    public void OnRewardVideoClick()
    {
        // Same flow as OnRewardVideo, but it logs a click event and adds RewardClickPoint instead
        // of RewardPoint.
        FirebaseUtil.I.analytics.EventLogRewardAdClick(Constant.SceneGame, 0, LevelUtil.I.MyDatabase.Point);
        LevelUtil.I.MyDatabase.IncPoint( Preference.I.PointConfig.RewardClickPoint, (FirebaseUtil.Result result) => {
            if ( result == FirebaseUtil.Result.Success )
            {
                IncPointEffect(Preference.I.PointConfig.RewardClickPoint);
            }
        });
    }

    /// <summary>
    /// Plays the add-point clip and raises the bar by the given amount.
    /// </summary>
    private void IncPointEffect(int point)
    {
        AudioEffect.PlayOneShot(AudioAddPoint);
        PointBar.IncPoint( point );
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
        // The store page opens in the hide callback, after the rating popup has closed. Android
        // and the Windows editor get the Android store page, the iPhone player gets the App Store
        // review page, and other platforms open nothing.
        PopupMngr.HidePopup(PopupRating, ()=>{
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor){
                Application.OpenURL("market://details?id=com.example.puzzlegame");

            }else if(Application.platform == RuntimePlatform.IPhonePlayer){
                Application.OpenURL("itms-apps://itunes.apple.com/app/id0000000000?action=write-review");
            }
        });
    }
    #endregion

    void OnNotiMessageReceive(int point)
    {
        Debug.LogFormat("Receive Point {0}", point);
        // Adds the received bonus to the stored points, then shows the localized bonus message
        // with the amount filled in.
        LevelUtil.I.MyDatabase.IncPoint(point, (FirebaseUtil.Result result) => {
            PopupManager.I.ShowMessage(string.Format( Lang.I.GetText("ID_RECV_BONUS_POINT"), point ) );
        });
    }
}
