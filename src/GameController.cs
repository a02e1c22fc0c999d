/*
 * Runs one level of the game scene. Start sets up audio, services, popups and the warning overlay,
 * loads the current Level and builds the board through CellMngr. Intro then shows the start popup,
 * and StartGame launches the input coroutine and, for time-limited levels, the countdown.
 * CellMngr's OnCompleteGame records the medal, points and score in MyDatabase, advances
 * LevelUtil.I.CurrentLevel and plays the success sequence. When the countdown reaches zero,
 * CoCheckTime pauses play and waits on a GameChecker until a popup handler reports Retry, Success
 * or Fail. The coroutines share IsPauseGame and IsFinishGame, which halt input handling and timing
 * once set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using Spine.Unity;
using Firebase.Analytics;
using Firebase.DynamicLinks;

/// <summary>
/// Passes itself to AdMobUtil.Init in Start as the IRewardEventReceiver; OnRewardVideo and
/// OnRewardVideoClick credit points for rewarded ads.
/// </summary>
public class GameController : MonoBehaviour, IRewardEventReceiver {

	/// <summary>
	/// Level number used only when the scene starts with Global.I.LastScene still None.
	/// </summary>
	public int DebugLevel;
	public GameObject MusicSourcePrefab;
	public GameObject ServerUtilPrefab;
	public GameObject NotificationUtilPrefab;
	public GameObject AdMobUtilPrefab;

	public AnimationCurve IntroCurve;
	public AnimationCurve IntroHideCurve;
	public AnimationCurve SuccessCurve;
	public AnimationCurve MedalSpinSpeedCurve;
	public PopupManager PopupMngr;

	public GameObject CellParent;

	public Image NextBtn;
	public Image RetrySBtn;
	public Image RetryBtn;
	public GameObject TestResultLogBtn;

	public Text TestResult;

	public GameObject SuccessMedal;
	public Text Success;
	public Text MedalText;

	public Text Fail;

	public Text PlusPoint;
	public Image PlusPointIcon;

	public RectTransform GameArea;
	public RectTransform Canvas;
	public GameObject Warning;
	public GameObject Mask;

	public CellMngr CellMngr;
	private Level Level;

	/// <summary>
	/// Recomputed in Start from the running platform; CheckBackspace reacts to Escape only when
	/// this is true.
	/// </summary>
	private bool IsSupportBackSpace = true;
	/// <summary>
	/// Set once Escape has loaded the level scene, and cleared 0.4 s later by CoBlockBackKey.
	/// </summary>
	private bool IsBackKeyPressed;

	public Image FinishLevel;
	public Text FinishLevelNo;
	public Text LevelNo;
	public Text Point;
	public PointBar PointBar;
	/// <summary>
	/// Counts the extra medal spins restarted by OnFinishAnimation. CoTextAppear resets it to 0, it
	/// is capped at MEDAL_SPIN_ANIMATION_LOOP, and it also selects the point on the spin speed
	/// curve.
	/// </summary>
	private int MedalSpinAnimationLoopCnt;
	private const int MEDAL_SPIN_ANIMATION_LOOP = 8;

	public GameObject HUD;
	public ProgressBar HUDProgress;
	/// <summary>
	/// Remaining seconds at which CoCheckTime starts toggling the warning overlay. Each toggle
	/// lowers the threshold by 0.5, so the toggles fall at about 5, 4.5, 4 … seconds left.
	/// </summary>
	private const float WARNING_BLINK_BEGIN_SECOND = 5f;
	public Spine.Unity.SkeletonAnimation Spark2;

	public GameObject PopupLevelStart;
	public GameObject PopupRating;
	public GameObject PopupOption;
	public GameObject PopupAddSecond;
	public GameObject PopupAddPoint;
	public GameObject PopupQuit;
	public GameObject PopupComplete;
	public GameObject PopupLevelFail;

	private PopupAddSecond popupAddSecond;
	[HideInInspector]
	public AudioSource AudioMusic;
	public AudioSource AudioSound;
	public AudioSource AudioEffect;
	public AudioClip AudioWin;
	public AudioClip AudioLose;
	public AudioClip AudioPointUp;
	public AudioClip AudioTab;
	public AudioClip AudioWarning;
	public AudioClip AudioHideMedal;
	public AudioClip AudioShowComplete;
	public AudioClip AudioShowComplete2;
	public AudioClip AudioAddPoint;
	public AudioClip AudioCityComplete;

    public ButtonEx ButtonSound;
    public ButtonEx ButtonMusic;

	/// <summary>
	/// Starts at Gold in StartGame, and CoCheckTime lowers it to Silver and then Bronze as the time
	/// limits pass; levels without a timer keep Gold.
	/// </summary>
	private Level.MedalType MedalResult;
	/// <summary>
	/// Total allowed seconds. InitUI sets it from Level.RestrictCnt and OnUIAddSecondSelect raises
	/// it; CoCheckTime reads it every frame, so a purchase extends the running countdown.
	/// </summary>
	private float GameSecond;
	private bool IsFinishGame;
	private bool IsSuccess;
	/// <summary>
	/// Cleared when time runs out and set after a successful seconds purchase; OnUIAddSecondStart
	/// turns it into a Retry or Fail result for the GameChecker.
	/// </summary>
	private bool IsRetry;

	private bool _isPauseGame;

	private bool IsPauseGame{
		get {
			return _isPauseGame;
		}
		set {
			if (_isPauseGame == value)
				return;
			_isPauseGame = value;
		}
	}

	public GameObject PauseText;

	public GameObject FirebaseUtilPrefab;

	/// <summary>
	/// One-shot gate between the timeout coroutine and the popup button handlers. Init arms it with
	/// Fail, Wait yields until SetWaitReturn is called, and GetWaitReturn then gives the chosen
	/// outcome. Init must run before each wait, otherwise a result left from an earlier round would
	/// let Wait finish at once.
	/// </summary>
	private class GameChecker
	{
		public enum WaitReturn
		{
			Retry,
			Success,
			Fail
		}
		private WaitReturn waitReturn;
		private bool isRetryCheckFinish;

		public GameChecker()
		{
		}

		public void Init()
		{
			waitReturn = WaitReturn.Fail;
			isRetryCheckFinish = false;
		}

		public WaitReturn GetWaitReturn()
		{
			return waitReturn;
		}

		public IEnumerator Wait()
		{
			while (!isRetryCheckFinish)
				yield return null;
		}

		/// <summary>
		/// Setting a result also releases Wait. If nothing is waiting, the result is simply stored
		/// until the next Init overwrites it.
		/// </summary>
		public void SetWaitReturn(WaitReturn waitReturn)
		{
			isRetryCheckFinish = true;
			this.waitReturn = waitReturn;
		}
	}
	private GameChecker Checker = new GameChecker();

	public Initializer initializer;

	public Color[] MedalColor;

	// Use this for initialization
	void Start () {
		// Music.Init returns the music source, and Preference receives it together with the sound
		// and effect sources.
		AudioMusic = Music.Init (MusicSourcePrefab, Music.ClipType.Game);

		ServerUtil.Init (ServerUtilPrefab);
		Preference.I.SetAudio (AudioMusic, AudioSound, AudioEffect);
		ButtonSound.IsOn = Preference.I.IsSoundOn;
		ButtonMusic.IsOn = Preference.I.IsMusicOn;

		NotificationUtil.Init (NotificationUtilPrefab, 12, 30, 72);
		AdMobUtil.Init (AdMobUtilPrefab, this);

        PopupManager.Init(this.PopupMngr);

		// Escape is honoured only on the platforms listed here; on any other platform
		// CheckBackspace ignores it.
		IsSupportBackSpace = Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.WebGLPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer;

		Application.SetStackTraceLogType (LogType.Log, StackTraceLogType.ScriptOnly);

		Mask.SetActive(true);

		//경고창 크기 맞추기
		Vector3 v = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width, Screen.height, 0));
		// Scales the warning sprite to fill the screen. v is the world position of the top-right
		// screen corner, and the code treats 2·v.x by 2·v.y as the visible world size, which holds
		// when the camera is centred on the origin. That size is divided by the sprite's world
		// size.
		float spriteWidth, spriteHeight;
		GetSpriteSize (Warning, out spriteWidth, out spriteHeight);
		Warning.transform.localScale = new Vector3 (v.x * 2 / spriteWidth, v.y * 2 / spriteHeight, 1);

		if (Global.I.LastScene == Global.SceneType.None) { //Intro 없이 게임씬 바로 실행 한 경우
			LevelUtil.I.CurrentLevel = DebugLevel;
			// In this case the level number comes from DebugLevel, and Firebase, level data and
			// remote config are set up here before the level is loaded below.
			FirebaseUtil.Init(FirebaseUtilPrefab, actionRemoteConfig, actionReceiveInvite, actionReceiveDynamicLink);
			LevelUtil.I.LoadData (null);
			initializer.ProcessFetchRemoteConfig ();
		}

		// CoTextAppear animates these texts upward from y = 0 to whatever anchored position they
		// hold, so the heights set here decide where they stop on wide screens.
		if (Global.I.IsWideScreen) {
			Vector2 target;
			target = Success.GetComponent<RectTransform> ().anchoredPosition;
			target.y = -1248.54f;
			Success.GetComponent<RectTransform> ().anchoredPosition = target;
			target = Fail.GetComponent<RectTransform> ().anchoredPosition;
			target.y = -1045f;
			Fail.GetComponent<RectTransform> ().anchoredPosition = target;
		}

		//Medal 스핀 애니메이션
		SuccessMedal.GetComponent<AnimationReturn> ().OnFinish += OnFinishAnimation;
		// These OnFinish events drive the repeated medal spins and hide a HUD medal when its
		// spin-out animation ends.
		HUDProgress.GetComponent<AnimationReturn> ().OnFinish += OnFinishAnimationProgress;

		popupAddSecond = PopupAddSecond.GetComponent<PopupAddSecond> ();

		// Level must be loaded before Init, which builds the cells and UI from it.
		Level = LevelUtil.I.LoadLevel (LevelUtil.I.CurrentLevel, false);

		Init ();
	}

    //유니티 PauseUI버튼 호출
    public void OnUIPauseClick()
    {
        IsPauseGame = true;
    }


    /// <summary>
    /// Gives the sprite's size in world units as its pixel rect divided by pixels per unit; for
    /// example, a 512×256 px sprite at 100 PPU is 5.12×2.56. obj needs a SpriteRenderer with a
    /// sprite.
    /// </summary>
    private void GetSpriteSize(GameObject obj, out float width, out float height)
    {
        Sprite sp = obj.GetComponent<SpriteRenderer>().sprite;
        height = sp.rect.height / sp.pixelsPerUnit;
        width = sp.rect.width / sp.pixelsPerUnit;
    }

	private void actionRemoteConfig()
	{

	}

	private void actionReceiveInvite(
		FirebaseUtil.Result Result,
		string Link,
		string InviteId)
	{

	}

	private void actionReceiveDynamicLink(
		object sender,
		ReceivedDynamicLinkEventArgs e)
	{

	}

	void Update()
	{
		CheckBackspace ();
	}

	private void CheckBackspace()
	{
		// GetKeyDown is true only on the frame the key goes down, so a held key loads no more
		// scenes; the flag plus the 0.4 s delay stop repeated scene loads.
		if (IsSupportBackSpace && Input.GetKeyDown(KeyCode.Escape))
		{
			if (IsBackKeyPressed == false) {
				GotoLevelScene ();
				StartCoroutine(CoBlockBackKey());
				IsBackKeyPressed = true;
			}
		}
	}

	/// <summary>
	/// Marks the game scene as the last scene, so a later game scene's Start no longer sees
	/// LastScene as None.
	/// </summary>
	public void GotoLevelScene() {
		Global.I.LastScene = Global.SceneType.GameScene;
		SceneManager.LoadScene ("LevelScene");
	}

	IEnumerator CoBlockBackKey()
	{
		yield return new WaitForSeconds (0.4f);
		IsBackKeyPressed = false;
	}

	/// <summary>
	/// Order matters here. Cells are created and the CellMngr events subscribed before Intro starts
	/// play, and InitUI fills the start popup before Intro shows it. The second Create argument is
	/// true when this level already has a medal and is not a shuffle level.
	/// </summary>
	private void Init () {
		
		float offsetTop;
		Vector2 gameAreaSize = CalcGameAreaWorldSize (out offsetTop);
		CellMngr.Create (Level, (LevelUtil.I.MyDatabase.GetLevelMedal (Level.LevelNo) != Level.MedalType.NotAlloc && !Level.IsShuffle), offsetTop, gameAreaSize);
		CellMngr.OnCompleteGame += OnSuccessGame;
		CellMngr.OnStartEffect += OnStartEffect;
        FinishLevelNo.text = LevelNo.text = LevelUtil.I.CurrentLevel.ToString ();

		InitUI ();

		//레벨 설명 팝업창 실행
		Intro ();

		Preference.I.LastPlayLevel = Level.LevelNo;
		FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventLogin);
	}

	/// <summary>
	/// Turns ratios of reference pixel constants into world units, where v is half the visible
	/// world size. Example: gameBegin = (580 + 1032/2)/1920 ≈ 0.571, so offsetTop ≈ (0.5 −
	/// 0.571)·2·v.y. With v = (2.8125, 5) this gives offsetTop ≈ −0.71, width 5.625·984/1080 ≈
	/// 5.125 and height 10·1032/1920 = 5.375.
	/// </summary>
	private Vector2 CalcGameAreaWorldSize(out float offsetTop)
	{
		
		Vector3 v = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width, Screen.height, 0));

		float TOP_MENU_BASE_Y = 1920;
		float WIDTH_BASE = 1080;
		float HEIGHT_BASE = 1032;
		float WIDTH_GAME_BASE = 984;
		float HEIGHT_GAME_BASE = 580;
		float gameBegin = (HEIGHT_GAME_BASE + (HEIGHT_BASE / 2)) / TOP_MENU_BASE_Y;    
		float fMoveY = 0.5f - gameBegin;
		offsetTop = fMoveY * v.y * 2;
		float WORLD_WIDTH = v.x * 2 * WIDTH_GAME_BASE / WIDTH_BASE;
		float WORLD_HEIGHT = v.y * 2 * HEIGHT_BASE / TOP_MENU_BASE_Y;         
        return new Vector2(WORLD_WIDTH, WORLD_HEIGHT);
    }

	/// <summary>
	/// The HUD is shown only for restricted levels. CoShowAndHidePopup receives 1.5 and a callback;
	/// the callback shows the hand on level 1 and calls StartGame, so no input or timer runs before
	/// the popup sequence completes.
	/// </summary>
	private void Intro() {
		HUD.SetActive (Level.RestrictType !=  Level.LevelRestrictType.None);
		StartCoroutine(PopupMngr.CoShowAndHidePopup (PopupLevelStart, null, 1.5f, delegate {
			if (Level.LevelNo == 1) {
				CellMngr.Hand.SetActive (true);
			}
			StartGame ();
		}));
	}

	/// <summary>
	/// Only Time-restricted levels get a countdown; all others run just the input loop and keep
	/// Gold.
	/// </summary>
	private void StartGame(){
		MedalResult = Level.MedalType.Gold;
		if (Level.RestrictType == Level.LevelRestrictType.Time) {
            StartCoroutine(CoCheckTime());
		}
		StartCoroutine(CoCheckInput());
	}

	/// <summary>
	/// medal is one-based here, since SetActiveMedal receives medal − 1.
	/// </summary>
	void OnFinishAnimationProgress(int medal) {
		HUDProgress.SetActiveMedal (false, medal - 1);      
	}

	private void InitUI() {		
		InitPoint ();
		this.PopupOption.GetComponent<PopupOption> ().SetLogin (false, FirebaseUtil.I.auth.state.SignType, FirebaseUtil.I.auth.GetDisplayName (), FirebaseUtil.I.auth.GetEmail ());
		this.PopupLevelStart.GetComponent<PopupLevelStart> ().Init (Level.LevelNo, Level.GameType, Level.RestrictCnt, LevelUtil.I.MyDatabase.GetLevelMedal (Level.LevelNo));
		popupAddSecond.Init ();
		// The quit popup's link image is loaded only when the stored image version is positive.
		if (Preference.I.MyGameImageVer > 0) {
			this.PopupQuit.GetComponent<PopupQuit> ().ShowLinkImage (FirebaseUtil.I.remoteConfig.MyGameImage);
		}

		// GameSecond must be set before UpdateUIGameSec, which sizes the HUD bar to the full time
		// and places the medal markers.
		GameSecond = Level.RestrictCnt;

		UpdateUIGameSec (GameSecond, GameSecond, true);         
		UpdateUIPoint ();
		UpdateUIPointConfig ();
	}

	private void InitPoint() {
		this.PointBar.SetPoint (LevelUtil.I.MyDatabase.Point);
		PopupAddSecond.GetComponent<PopupAddSecond> ().PointBar.SetPoint (LevelUtil.I.MyDatabase.Point);

		// The "#,###" format adds thousands separators, for example 1500 becomes 1,500, and it
		// yields an empty string for 0.
		PopupAddPoint.GetComponent<PopupAddPoint> ().Point.text = Preference.I.PointConfig.RewardPoint.ToString ("#,###");
		PopupAddPoint.GetComponent<PopupAddPoint> ().PointInvite.text = Preference.I.PointConfig.InvitePoint.ToString ("#,###");
	}

	/// <summary>
	/// Sets the HUD range to total and moves the bar to current. Medal markers are placed only on
	/// request: InitUI asks for them, a seconds purchase does not.
	/// </summary>
	private void UpdateUIGameSec(float total, float current, bool isSetMedals){
		HUDProgress.SetRange (total, true);
		if (isSetMedals)
			HUDProgress.SetMedalPos (Level.Medal);

		HUDProgress.SetPos (current);
	}
		
	private void UpdateUIPoint () {
		Point.text = LevelUtil.I.MyDatabase.strPoint;
		popupAddSecond.UpdatePoint ();
	}  

	private void UpdateUIPointConfig () {
		popupAddSecond.UpdateUIPointConfig ();
	}

	/// <summary>
	/// Polls once per frame until the game finishes, and drops any click made while paused instead
	/// of queuing it. Each click is hit-tested with 2D physics at the world point under the
	/// pointer, and the loop waits for CellMngr.CoCheckTouch to finish before reading the next
	/// click. collider may be null when nothing is under the pointer and is passed on unchanged.
	/// </summary>
	IEnumerator CoCheckInput() {        
		while (!IsFinishGame) {
			if (Input.GetMouseButtonDown (0) == false) {
				yield return null;
				continue;
			}
			if (IsPauseGame) {
				yield return null;
				continue;
			}

			Vector3 ray = Camera.main.ScreenToWorldPoint (Input.mousePosition);        
			Collider2D collider = Physics2D.OverlapPoint (new Vector2 (ray.x, ray.y));

			yield return StartCoroutine (CellMngr.CoCheckTouch (collider, delegate { AudioSound.PlayOneShot (AudioTab); }));
		}      
	}

	/// <summary>
	/// Adds elapsed time on each unpaused frame and shows the remaining time on the HUD bar.
	/// Level.Medal[0] and [1] are elapsed-second limits: once the rounded-up elapsed time passes
	/// one, that medal's spin-out plays and MedalResult drops a rank. Example: with Medal[0] = 20,
	/// at 20.3 s iUseSec is 21 &gt; 20, so Gold becomes Silver.
	/// </summary>
	IEnumerator CoCheckTime() {
		MedalResult = Level.MedalType.Gold;
        float useSec = 0;
        float remainSec = GameSecond;
        int checkMedalIdx = 0;

		Animator animator = HUDProgress.GetComponent<Animator> ();
		string[] animationNames = {"GoldSpin", "SilverSpin", "BronzeSpin"};

        float curWarnSec = WARNING_BLINK_BEGIN_SECOND;
        bool isWarnOn = true;
        do {
            //Pause 동안 대기한다.
			while (IsPauseGame) {
				yield return null;
			}
           
            // Clamping useSec to GameSecond makes remainSec land exactly on 0, which the timeout
            // check below compares with ==.
            useSec += Time.deltaTime;
			if (useSec > GameSecond)
				useSec = GameSecond;

			int iUseSec = Mathf.CeilToInt(useSec);
            remainSec = GameSecond - useSec;
			// A toggle happens on the first frame at or below each threshold, and the warning
			// sound plays only on toggles that turn the overlay on.
			if (remainSec <=curWarnSec && remainSec > 0) {
				if (isWarnOn) {
					AudioEffect.PlayOneShot (AudioWarning);
				}
                Warning.SetActive(isWarnOn);
                isWarnOn = !isWarnOn;
                curWarnSec -= 0.5f;
            }
            HUDProgress.SetPos(remainSec);
			// The checkMedalIdx < 2 test keeps the lookup to the first two limits, so Bronze is
			// the lowest timed result.
			if (checkMedalIdx < 2 && iUseSec > Level.Medal [checkMedalIdx]) {
				AudioEffect.PlayOneShot (AudioHideMedal);
				animator.Play (animationNames [checkMedalIdx]);
                checkMedalIdx++;
				if (checkMedalIdx == 1)
					MedalResult = Level.MedalType.Silver;
				if (checkMedalIdx == 2)
					MedalResult = Level.MedalType.Bronze;
            }
            // Timeout: play pauses and CoWaitCheck shows the fail popup until a result arrives. On
            // Retry, remainSec becomes GameSecond − useSec; this is positive only if seconds were
            // bought, because useSec was pinned to the old total. Warnings also restart from 5 s.
            // Fail ends the game, and Success, sent by OnSuccessGame, leaves the loop.
            if (IsFinishGame == false && IsPauseGame == false && remainSec == 0) {
                Warning.SetActive(false);
                IsPauseGame = true;
                //다시 하기 체크
                useSec = GameSecond;
				IsRetry = false;
                
                //Check 대기
                yield return StartCoroutine(CoWaitCheck());
				PopupManager.I.HidePopup(PopupLevelFail);
				GameChecker.WaitReturn waitReturn = Checker.GetWaitReturn();

                if (waitReturn == GameChecker.WaitReturn.Retry)
                {
                    IsPauseGame = false;

					remainSec = GameSecond - useSec;
					curWarnSec = WARNING_BLINK_BEGIN_SECOND;
					isWarnOn = true;
                }
                else if (waitReturn == GameChecker.WaitReturn.Fail)
                {
                    IsFinishGame = true;
                    OnFailGame();
                }
                else if (waitReturn == GameChecker.WaitReturn.Success)
                {
                    //WaitReturn.Success 이면 while()문을 빠져나가게 된다.
                    break;
                }
            }
            yield return null;
        } while (remainSec > 0 && !IsFinishGame);
    }

    /// <summary>
    /// Init runs before the popup appears, so a stale result cannot release this wait.
    /// </summary>
    IEnumerator CoWaitCheck()
    {
        Checker.Init();
		PopupManager.I.ShowPopup(PopupLevelFail);
        yield return StartCoroutine(Checker.Wait());
    }

    /// <summary>
    /// Close button of the fail popup; it reports Fail to the waiting CoCheckTime.
    /// </summary>
    public void OnUICloseLevelFail()
    {
        Checker.SetWaitReturn(GameChecker.WaitReturn.Fail);
		PopupManager.I.HidePopup (PopupLevelFail);
    }

	/// <summary>
	/// Called only from CoCheckTime after a Fail result. It logs the result, counts and reports the
	/// failure, stops the music, plays the lose clip, and runs the Fail text sequence with no
	/// medal, which reveals RetryBtn.
	/// </summary>
	private void OnFailGame () {

        IsSuccess = false;

        OnUITestServerResultLog ();
		Preference.I.IncFailLevel (Level.LevelNo);
		FirebaseUtil.I.analytics.EventLogLevelFail (Preference.I.FailLevel);

        Music.I.SetClipType (Music.ClipType.None);
		AudioMusic.Stop ();
		AudioEffect.PlayOneShot (AudioLose);

		StartCoroutine(CoTextAppear(Level.MedalType.NotAlloc, false));		
	}

	/// <summary>
	/// Slides the Fail text down by its starting world y over 0.5 s along SuccessCurve, then holds
	/// 1.3 s. It cross-fades Fail out and RetryBtn in over 0.3 s, then fades RetryBtn in again over
	/// 1 s using Success's colour.
	/// </summary>
	IEnumerator CoFailGameEffect() {
		float t = 0;
		float ani = 0.5f;
		Vector3 initPos = Fail.gameObject.transform.position;
		float totalMove = initPos.y;
		Fail.gameObject.SetActive (true);
		// Clamping t to ani lets the exact t != ani test end the loop and makes the last frame use
		// rate 1.
		do {
			t += Time.deltaTime;
			if (t > ani)
				t = ani;
			float move = SuccessCurve.Evaluate (t / ani) * totalMove;
			Vector3 pos = initPos;
			pos.y -= move;
			Fail.gameObject.transform.position = pos;
			yield return null;
		} while(t != ani);
		yield return new WaitForSeconds (1.3f);

		t = 0;
		ani = 0.3f;
		Color color = Fail.color;
		do {
			t += Time.deltaTime;
			if (t > ani)
				t = ani;
			float rate = t / ani;

			color.a = 1.0f - rate;
			Fail.color = color;

			color.a = rate;
			RetryBtn.color = color;
			yield return null;
		} while(t != ani);

		t = 0;
		ani = 1.0f;
		color = Success.color;
		RetryBtn.gameObject.SetActive (true);
		do {
			t += Time.deltaTime;
			if (t > ani)
				t = ani;
			float rate = t / ani;

			color.a = rate;
			RetryBtn.color = color;
			yield return null;
		} while(t != ani);
		Fail.gameObject.SetActive (false);
	}

	/// <summary>
	/// The city number is level / LEVEL_PER_CITY with integer division. The only caller passes the
	/// last level of a city, so level 2·LEVEL_PER_CITY gives city 2. Numbers outside 1–8 match no
	/// case, and progress is always reported as 100.
	/// </summary>
	private void GooglePlayReportAchieve(int level) {
		int cityNum = level / MyDatabase.LEVEL_PER_CITY;
		string achieveKey = string.Empty;
		switch (cityNum) {
		case 1: achieveKey = "ACHIEVEMENT_ID_1"; break;
		case 2: achieveKey = "ACHIEVEMENT_ID_2"; break;
		case 3: achieveKey = "ACHIEVEMENT_ID_3"; break;
		case 4: achieveKey = "ACHIEVEMENT_ID_4"; break;
		case 5: achieveKey = "ACHIEVEMENT_ID_5"; break;
		case 6: achieveKey = "ACHIEVEMENT_ID_6"; break;
		case 7: achieveKey = "ACHIEVEMENT_ID_7"; break;
		case 8: achieveKey = "ACHIEVEMENT_ID_8"; break;
		}
		float per = 100f;
		FirebaseUtil.I.auth.googlePlay.ReportAchievement(achieveKey, per, delegate(bool isSuccess){});
	}
	/// <summary>
	/// Score for a medal: Gold 3, Silver 2, Bronze 1, anything else 0.
	/// </summary>
	private int GetScoreFromMedal(Level.MedalType medal) {
		int score;
		switch (medal) {
		case Level.MedalType.Gold: score = 3; break;
		case Level.MedalType.Silver: score = 2; break;
		case Level.MedalType.Bronze: score = 1; break;
		default: score = 0; break;
		}
		return score;
	}
	/// <summary>
	/// Reports the stored score plus this level's score, because OnSuccessGame adds it to
	/// MyDatabase.Score only after this call.
	/// </summary>
	private void GooglePlayReportLeaderboardScore(int score) {
		FirebaseUtil.I.auth.googlePlay.ReportScore("LEADERBOARD_ID", LevelUtil.I.MyDatabase.Score + score, delegate(bool isSuccess){});
	}

	/// <summary>
	/// Handler for CellMngr.OnCompleteGame. It returns early once IsFinishGame is set, and it sets
	/// that flag itself, so it runs at most once per scene. It also releases a CoCheckTime that is
	/// waiting on the fail popup, with a Success result.
	/// </summary>
	void OnSuccessGame() {
		Warning.SetActive (false);
		if (IsFinishGame)
			return;

        Checker.SetWaitReturn(GameChecker.WaitReturn.Success);

        IsSuccess = true;

		OnUITestServerResultLog ();

		// A city counts as complete only when this is the furthest level reached and the last
		// level of its city; replaying the last level of an earlier city does not count.
		bool isCityComplete = (LevelUtil.I.CurrentLevel == LevelUtil.I.MyDatabase.MyLevel && LevelUtil.I.CurrentLevel % MyDatabase.LEVEL_PER_CITY == 0);
        
		Music.I.SetClipType(Music.ClipType.None);
        AudioMusic.Stop();
		if (isCityComplete == true) {
			AudioSound.PlayOneShot (AudioCityComplete);
		} else {
			AudioSound.PlayOneShot (AudioWin);
		}    
		// Setting these flags stops CoCheckInput and CoCheckTime on their next frame.
		IsPauseGame = true;
  		IsFinishGame = true;
        Spark2.gameObject.transform.position = new Vector3(0, 0, 0);
        Spark2.gameObject.SetActive(true);
        Spark2.loop = false;
        Spark2.AnimationName = "animation";

		int score = GetScoreFromMedal (MedalResult);
        if (isCityComplete) {
			PopupComplete.GetComponent<PopupComplete> ().SetComplete (LevelUtil.I.GetCityIndex (LevelUtil.I.CurrentLevel));
			PopupManager.I.ShowPopup (PopupComplete);

			if (FirebaseUtil.I.auth.state.SignType == SignInState.SignInType.GooglePlay) {
				GooglePlayReportAchieve (LevelUtil.I.CurrentLevel);
			}
		}  

		//리더보드 갱신
		if (FirebaseUtil.I.auth.state.SignType == SignInState.SignInType.GooglePlay) {
			GooglePlayReportLeaderboardScore (score);
		}

		string[] medalName = {"Gold Medal", "Silver Medal", "Bronze Medal"};
		// Subtracting 1 from the enum value indexes the three names and colours in Gold, Silver,
		// Bronze order, so MedalColor needs at least three entries.
		int idx= (int)MedalResult - 1;
		MedalText.text = medalName [idx];
		MedalText.color = MedalColor [idx];
		// currentPoint is captured before the award, so CoShowPlusPoint can count up from the old
		// total.
		int plusPoint = Preference.I.PointConfig.GetLevelSuccessEarnPoint (LevelUtil.I.CurrentLevel, MedalResult);
		int currentPoint = LevelUtil.I.MyDatabase.Point;
		// Analytics learns whether this was the newest level, which is read before MyLevel
		// advances below.
		FirebaseUtil.I.analytics.EventLogLevelClear (LevelUtil.I.CurrentLevel, LevelUtil.I.MyDatabase.MyLevel == LevelUtil.I.CurrentLevel);
		LevelUtil.I.MyDatabase.SetLevelMedal(LevelUtil.I.CurrentLevel, MedalResult);
		LevelUtil.I.MyDatabase.Point += plusPoint;
		LevelUtil.I.MyDatabase.Score += score;
		//다음 레벨로 CurrentLevel 증가
		LevelUtil.I.CurrentLevel += 1;
		if (LevelUtil.I.CurrentLevel > MyDatabase.LEVEL_CNT) //마지막 레벨까지 클리어한 유저는 계속 마지막 레벨만 하도록 한다.
			LevelUtil.I.CurrentLevel = MyDatabase.LEVEL_CNT;

		// MyLevel only moves forward, so replaying an earlier level leaves progress unchanged.
		// Save runs after all database changes.
		if (LevelUtil.I.MyDatabase.MyLevel < LevelUtil.I.CurrentLevel)
			LevelUtil.I.MyDatabase.MyLevel = LevelUtil.I.CurrentLevel;
		LevelUtil.I.MyDatabase.Save ();
		LevelUtil.I.CurrentCityIndex = LevelUtil.I.GetCityIndex (LevelUtil.I.CurrentLevel);

		StartCoroutine(CoSuccessGameEffect(MedalResult, currentPoint, plusPoint));
	}

	/// <summary>
	/// param 0 selects the first completion sound, and any other value selects the second.
	/// </summary>
	void OnStartEffect(int param) {
		if (param == 0) {
			AudioEffect.PlayOneShot (AudioShowComplete);
		} else {
			AudioEffect.PlayOneShot (AudioShowComplete2);
		}
	}

	/// <summary>
	/// The text and medal sequence runs alongside, while this coroutine waits only for the cell
	/// effect.
	/// </summary>
	IEnumerator CoSuccessGameEffect(Level.MedalType medal, int currentPoint, int plusPoint) {
		StartCoroutine(CoTextAppear(medal, true, currentPoint, plusPoint));
		yield return StartCoroutine(CellMngr.CoStartCellEffect(medal));
	}

    //Success, Fail 문장의 에니메이션 Appear/Disappear
    IEnumerator CoTextAppear(Level.MedalType medal, bool isSuccess, int currentPoint = 0, int plusPoint = 0) {
        // The text's current anchored position is its target. It is moved to (0,0), raised by
        // SuccessCurve(t/0.5)·finalY over 0.5 s, held 1.5 s, then faded with its outline (and the
        // medal) over 0.2 s. The buttons then fade in over 1.2 s: Next and Retry on success, Retry
        // alone on failure.
        float t = 0;
        float ani = 0.5f;

		Text text;
        bool isCheckRating;
        List<Image> buttons = new List<Image>();
		if (isSuccess == true) {
			text = Success;
            isCheckRating = true;
            buttons.Add(NextBtn);
			buttons.Add(RetrySBtn);
		} else {
			text = Fail;
            isCheckRating = false;
            buttons.Add(RetryBtn);
		}
		RectTransform textRect = text.GetComponent<RectTransform>();  
		Vector3 finalPos = textRect.anchoredPosition;
		Vector3 initialPos = new Vector3(0, 0, 0);
		float totalMove = finalPos.y;
		textRect.anchoredPosition = initialPos;
		text.gameObject.SetActive (true);

		//Medal 에니메이션 동작
		if (medal != Level.MedalType.NotAlloc) {
			// The spin counter restarts, so OnFinishAnimation can grant up to
			// MEDAL_SPIN_ANIMATION_LOOP more spins. The state name comes from the enum name, for
			// example SuccessGoldSpin.
			Animator animator = SuccessMedal.GetComponent<Animator> ();
            MedalSpinAnimationLoopCnt = 0;
            SetMedalAnimatorSpeed (animator);
            animator.Play (string.Format ("Success{0}Spin", medal.ToString ()), -1, 0);
		}
		FinishLevel.gameObject.SetActive (true);
		//Appear
		do {			
			t += Time.deltaTime;
			if (t > ani)
				t = ani;
			float move = SuccessCurve.Evaluate (t / ani) * totalMove;
			Vector3 pos = initialPos;
			pos.y += move;
			textRect.anchoredPosition = pos;
			yield return null;
		} while(t != ani);

        yield return new WaitForSeconds(1.5f);

        //Disappear
        t = 0;
        ani = 0.2f;
        Outline outLine = text.GetComponent<Outline>();
        Image medalImage = SuccessMedal.GetComponent<Image>();
        Color effectColor = outLine.effectColor;
		Color color = text.color;
		Color medalColor = medalImage.color;
        Color medalTextColor = MedalText.color;
		do {
			t += Time.deltaTime;
			if (t > ani)
				t = ani;
			float rate = t / ani;            

            color.a = 1.0f - rate;
			text.color = color;
			if (medal != Level.MedalType.NotAlloc) {
				medalColor.a = color.a;
				medalImage.color = medalColor;
                medalTextColor.a = color.a;
                MedalText.color = medalTextColor; 
            }
            effectColor.a = color.a;
            outLine.effectColor = effectColor;
			yield return null;
		} while(t != ani);
		// Only the success path passes points, so the count-up starts only then, running alongside
		// the button fade.
		if (plusPoint > 0)
			StartCoroutine (CoShowPlusPoint (currentPoint, plusPoint));

        //Success버튼 팝업
        t = 0;
		ani = 1.2f;
		// All buttons take the first button's colour with alpha 0, so they start invisible and
		// fade in together.
		color = buttons[0].color;
		color.a = 0;
		for (int idx = 0; idx < buttons.Count; ++idx) {
			buttons [idx].color = color;
			buttons [idx].gameObject.SetActive (true);
		}
        if (isCheckRating && Level.IsRating)
            PopupMngr.ShowPopup(PopupRating);
		// Ads appear by chance. Each round without one raises NoAdCnt, which CoShowAd logs and
		// resets.
		if (IsShowAd()) {
			StartCoroutine (CoShowAd ());
		} else {
			Preference.I.NoAdCnt += 1;
		}

		do {
			t += Time.deltaTime;
			if (t > ani)
				t = ani;
			float rate = t / ani;            

			color.a = rate;
			for (int idx = 0; idx < buttons.Count; ++idx) {
				buttons[idx].color = color;
			}
			yield return null;
		} while(t != ani);
		text.gameObject.SetActive (false);
	}

	/// <summary>
	/// Floats the +N label up by one cell width over 1.7 s, fading it and its icon in the second
	/// half, and raises Point.text by one at plusPoint evenly spaced steps. Example: plusPoint = 4
	/// steps at rate 0, 0.25, 0.5 and 0.75, ending at currentPoint + 4. This coroutine returns
	/// after one frame while CoroutinePlayer carries on.
	/// </summary>
	IEnumerator CoShowPlusPoint(int currentPoint, int plusPoint) {
		PlusPoint.text = string.Format ("+{0}", plusPoint);
		PlusPoint.gameObject.SetActive (true);

		float totalMove = CellMngr.CellWidth;
		Vector3 initialPos = PlusPoint.gameObject.transform.position;
		Vector3 currentPos = initialPos;
		Color initialColor = PlusPoint.color;
		Color initialColorIcon = PlusPointIcon.color;

		float aniSec = 1.7f;
		float[] incTime = new float[plusPoint];
		// Steps are compared with CoroutinePlayer's rate, which runs 0..1, so they are spaced inside it.
		float incInterval = 1f / plusPoint;
		int index = 0;
		bool isCheckPlus = true;

		for (int i = 0; i < plusPoint; ++i) {
			incTime [i] = i * incInterval;
		}
		

		StartCoroutine (CoroutinePlayer.Start (aniSec, delegate(float rate) {

			//moving
			currentPos = initialPos;
			currentPos.y += rate * totalMove;
			PlusPoint.gameObject.transform.position = currentPos;

			//FadeOut
			if (rate > 0.5f) {
				Color color;
				// Alpha falls linearly from 1 at rate 0.5 to 0 at rate 1; at rate 0.75 it is 0.5.
				float alpha = 1 - ((rate - 0.5f) / 0.5f);
				color = initialColor;
				color.a = alpha;
				PlusPoint.color = color;
				color = initialColorIcon;
				color.a = alpha;
				PlusPointIcon.color = color;
			} 

			// isCheckPlus turns false once index reaches plusPoint, so incTime is never read past
			// its end, and at most one step happens per frame.
			if (isCheckPlus && rate >= incTime [index]) {
				++index;
				if (index >= plusPoint)
					isCheckPlus = false;
				Point.text = (++currentPoint).ToString ();
			}

		}));
		yield return null;
	}

	//메달 Spin 에니메이션 최대치에 도달하지 않으면 다시 Spin 시켜준다. 
	public void OnFinishAnimation(int medal)
	{
		if (MedalSpinAnimationLoopCnt >= MEDAL_SPIN_ANIMATION_LOOP)
        	return;
        ++MedalSpinAnimationLoopCnt;

        // medal arrives as an int and is cast back to MedalType to rebuild the state name. The
        // speed is re-read from the curve for each new count.
        Animator animator = SuccessMedal.GetComponent<Animator>();
        SetMedalAnimatorSpeed(animator);
        animator.Play(string.Format("Success{0}Spin", ((Level.MedalType)medal).ToString()), -1, 0);
	}

    private void SetMedalAnimatorSpeed(Animator animator)
    {
        // Samples MedalSpinSpeedCurve at count/8; after four restarts it samples at 0.5.
        animator.speed = MedalSpinSpeedCurve.Evaluate((float)MedalSpinAnimationLoopCnt / MEDAL_SPIN_ANIMATION_LOOP);
    }

    /// <summary>
    /// CurrentLevel was already advanced in OnSuccessGame, so reloading loads the next level, or
    /// LEVEL_CNT again after the last one.
    /// </summary>
    public void OnUINext()
    {
        Global.I.LastScene = Global.SceneType.GameScene;
        SceneManager.LoadScene ("GameScene");
    }

    /// <summary>
    /// Puts CurrentLevel back to this level, undoing the advance made on success, before reloading.
    /// </summary>
    public void OnUIRetry()
    {
        Global.I.LastScene = Global.SceneType.GameScene;
        LevelUtil.I.CurrentLevel = Level.LevelNo;
        SceneManager.LoadScene ("GameScene");
    }

	/// <summary>
	/// No ads below AdStartLevel. From there the chance is 1 in AdRandomBase, because integer
	/// Random.Range excludes its upper bound: a base of 3 draws 0, 1 or 2 and shows an ad only on
	/// 0.
	/// </summary>
	private bool IsShowAd() {
		if (Level.LevelNo < Preference.I.AdStartLevel) {
			return false;
		}
		int ret = UnityEngine.Random.Range (0, Preference.I.AdRandomBase);
		return (ret == 0);
	}

	IEnumerator CoShowAd() {
		// Waits AdDisplaySecond before showing the interstitial, then logs how many rounds passed
		// without one.
		yield return new WaitForSeconds (Preference.I.AdDisplaySecond);
		AdMobUtil.I.adLevelInter.Show ();
		FirebaseUtil.I.analytics.EventLogAd (Preference.I.NoAdCnt);
		Preference.I.NoAdCnt = 0;
	}

	public void OnClosePopupAppRating() {
        // Once the rating popup has hidden, opens the store review page for Android, the Windows
        // editor or iPhone; on other platforms it does nothing.
        PopupMngr.HidePopup(PopupRating, delegate {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
				Application.OpenURL("market://details?id=com.example.puzzlegame");
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Application.OpenURL("itms-apps://itunes.apple.com/app/id0000000000?action=write-review");
			}
        });
    }

    public void OnUIBackClick() {
        Global.I.LastScene = Global.SceneType.GameScene;
        SceneManager.LoadScene ("LevelScene");
    }

	public void OnUISettingClick() {
		PopupManager.I.ShowPopup (PopupOption);
	}

	public void OnUISettingSound() {
		Preference.I.IsSoundOn = !Preference.I.IsSoundOn;
		ButtonSound.IsOn = Preference.I.IsSoundOn;
	}
	public void OnUISettingMusic() {
		Preference.I.IsMusicOn = !Preference.I.IsMusicOn;
		ButtonMusic.IsOn = Preference.I.IsMusicOn;
	}
		
	public void OnUIAddSecond() {
		popupAddSecond.ClearSecond ();
		popupAddSecond.EnableSecondBtnInPoint ();
		PopupManager.I.ShowPopup (PopupAddSecond);
	}

	public void OnUIAddSecondSelect(int index) {
		// Deducts the option's point cost through MyDatabase.DecPoint and applies the seconds only
		// when the callback reports Success. useSec holds the old total truncated, so the bar is
		// set to the purchased seconds: a 30 s total plus a 10 s option gives range 40 and
		// position 10. IsRetry then lets OnUIAddSecondStart resume play.
		PopupManager.I.ShowSandClock (true);

		//-중복 처리 방지용. 요청응답 올때까지 버튼을 못누르게 처리-
		popupAddSecond.DisableSecondBtn ();

		int point = Preference.I.PointConfig.SecondPoints [index].point;
		LevelUtil.I.MyDatabase.DecPoint (point, delegate(FirebaseUtil.Result result) {
			if (result == FirebaseUtil.Result.Success) {
				int useSec = (int)GameSecond;            
				GameSecond += Preference.I.PointConfig.SecondPoints [index].second;   
				popupAddSecond.IncGameSecond (Preference.I.PointConfig.SecondPoints [index].second);    
				UpdateUIGameSec (GameSecond, GameSecond - useSec, false);        
				AudioEffect.PlayOneShot(AudioAddPoint);
				PointBar.DecPoint (point);
				PopupAddSecond.GetComponent<PopupAddSecond> ().PointBar.DecPoint (point);
				UpdateUIPoint ();
				IsRetry = true;
			} else if (result == FirebaseUtil.Result.Fail) {
				PopupManager.I.ShowMessage("ID_APPLY_FAIL");
			}
			// The buttons are re-enabled and the sand clock hidden after every result, including
			// failures.
			popupAddSecond.EnableSecondBtnInPoint ();
			PopupManager.I.ShowSandClock (false);
		});
	}

	/// <summary>
	/// Closes the purchase popup and releases CoCheckTime with Retry if any purchase succeeded
	/// since the timeout, otherwise with Fail.
	/// </summary>
	public void OnUIAddSecondStart() {
		PopupManager.I.HidePopup (PopupAddSecond);
        Checker.SetWaitReturn(IsRetry ? GameChecker.WaitReturn.Retry : GameChecker.WaitReturn.Fail);
	}

	public void OnUIAddPoint() {
		PopupManager.I.ShowPopup (PopupAddPoint);
	}

	public void OnUITestPointUp() {
		// The amount is parsed from the popup's text; int.Parse throws on empty or non-numeric
		// text, and then no request is made.
		int point = int.Parse (PopupAddPoint.GetComponent<PopupAddPoint> ().ChangePoint.text);
		LevelUtil.I.MyDatabase.IncPoint (point, delegate(FirebaseUtil.Result result) {	
			if (result == FirebaseUtil.Result.Success) {
				UpdateUIPoint ();	
				IncPointEffect (point);
				popupAddSecond.EnableSecondBtnInPoint ();

			}
		});
	}

	/// <summary>
	/// Same flow as OnUITestPointUp, but deducting; the display changes only after the database
	/// reports Success.
	/// </summary>
	public void OnUITestPointDown() {
		int point = int.Parse (PopupAddPoint.GetComponent<PopupAddPoint> ().ChangePoint.text);		
		LevelUtil.I.MyDatabase.DecPoint (point, delegate(FirebaseUtil.Result result) {	
			if (result == FirebaseUtil.Result.Success) {
				DecPointEffect (point);
				UpdateUIPoint ();	
				popupAddSecond.EnableSecondBtnInPoint ();
			}			
		});
	}

	public void OnUIRewardAdStart() {
		PopupManager.I.HidePopup (PopupAddPoint);
		AdMobUtil.I.adPointReward.Show ();
	}

	public void OnRewardVideo() {
		// The analytics event records the balance before the credit, since it is sent before
		// IncPoint.
		FirebaseUtil.I.analytics.EventLogRewardAd(Constant.SceneGame, Level.LevelNo, LevelUtil.I.MyDatabase.Point);
		LevelUtil.I.MyDatabase.IncPoint (Preference.I.PointConfig.RewardPoint, delegate(FirebaseUtil.Result result) {	
			if (result == FirebaseUtil.Result.Success) {
				IncPointEffect (Preference.I.PointConfig.RewardPoint);
				popupAddSecond.EnableSecondBtnInPoint ();
			}
		});
	}

	public void OnRewardVideoClick() {
		// Same flow as OnRewardVideo, using the click reward amount.
		FirebaseUtil.I.analytics.EventLogRewardAdClick(Constant.SceneGame, Level.LevelNo, LevelUtil.I.MyDatabase.Point);
		LevelUtil.I.MyDatabase.IncPoint (Preference.I.PointConfig.RewardClickPoint, delegate(FirebaseUtil.Result result) {	
			if (result == FirebaseUtil.Result.Success) {
				IncPointEffect (Preference.I.PointConfig.RewardClickPoint);
				popupAddSecond.EnableSecondBtnInPoint ();
			}
		});
	}

	/// <summary>
	/// Moves both the HUD point bar and the purchase popup's bar by the same amount.
	/// </summary>
	void IncPointEffect(int point){
		AudioEffect.PlayOneShot(AudioAddPoint);
		PointBar.IncPoint (point);
		PopupAddSecond.GetComponent<PopupAddSecond> ().PointBar.IncPoint (point);
	}
	void DecPointEffect(int point){
		AudioEffect.PlayOneShot (AudioAddPoint);
		PointBar.DecPoint (point);
		PopupAddSecond.GetComponent<PopupAddSecond> ().PointBar.DecPoint (point);
	}

	public void OnUIAchieve() {
		FirebaseUtil.I.auth.googlePlay.ShowAchievementUI ();
	}

	public void OnUILeaderBoard() {
		FirebaseUtil.I.auth.googlePlay.ShowLeaderboardUI ("LEADERBOARD_ID");
	}

	/// <summary>
	/// Does nothing unless IsWriteResultLog is set. Time used is the truncated total minus the HUD
	/// bar position, which CoCheckTime keeps at the remaining seconds; for example, total 30 and
	/// bar 12 gives 18.
	/// </summary>
	public void OnUITestServerResultLog() {
		if (!Preference.I.IsWriteResultLog) 
			return;
		bool isTest = true;

		ServerUtil.I.InsertResultLog(Level.LevelNo, IsSuccess, ((int)GameSecond) - HUDProgress.GetPos(), MedalResult, FirebaseUtil.I.auth.GetDisplayName(), isTest, Global.I.ProgramVersion, delegate(string log)
		{
			TestResult.text = log;
		});
	}

	public void OnUISettingPower() {
		PopupManager.I.ShowPopup (PopupQuit);
	}

	public void OnUIPowerOff() {
		Application.Quit ();
	}

	public void OnUIInviteFriend() {
	}

	public void OnUIRate() {
        PopupMngr.ShowPopup(PopupRating);
	}
}
