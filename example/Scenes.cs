// The three scenes as the Unity editor would have set them up: every inspector field the scripts
// read, every button's OnClick, popups inactive under the PopupManager's PopupParent, blank
// placeholder sprites.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene is built from code when the host asks for it. Register maps each scene name to its
/// builder. Each builder first calls BuildCommon, then adds its controller, screen objects and
/// popups, and fills the controller's fields.
/// </summary>
public static class Scenes
{
    // GameController.DebugLevel (the level played when GameScene is opened directly).
    public static int DebugLevel = 1;

    // Width of a city button's progress bar when the city is complete.
    public const float CityBarWidth = 600;

    /// <summary>
    /// The set is created on first read of Markers. Builders only add to it, and a name added twice
    /// is kept once.
    /// </summary>
    static HashSet<string> _markers;

    // Names of objects worth a word on the screen while shown (Warning, Hand, medal marks…).
    public static HashSet<string> Markers
    {
        get
        {
            if (_markers == null)
                _markers = new HashSet<string>();
            return _markers;
        }
    }

    /// <summary>
    /// Builders are handed to the host by name and run only when the host calls them, for example
    /// on Host.LoadScene in Game.Start.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("HomeScene", BuildHome);
        Host.RegisterScene("LevelScene", BuildLevel);
        Host.RegisterScene("GameScene", BuildGame);
    }

    // What every scene has: prefabs, canvas, PopupManager with its message and confirm popups,
    // audio sources, initializer.
    class Common
    {
        public Prefabs Prefabs;
        public RectTransform Canvas, UI;
        public PopupManager Pm;
        /// <summary>
        /// The parent of every popup made through Popup, which is the manager's PopupParent.
        /// </summary>
        public Transform Popups;
        public AudioSource Sound, Effect;
        public Initializer Initializer;
        /// <summary>
        /// The option popup's sound and music toggles. PopupOption fills these, and each builder
        /// then copies them into its controller.
        /// </summary>
        public ButtonEx ButtonSound, ButtonMusic;
    }

    /// <summary>
    /// Ui.Begin runs first, then the prefabs and the canvas with its UI root. The PopupManager rect
    /// comes after the UI root under the same canvas, so popups draw above the screen.
    /// </summary>
    static Common BuildCommon(string uiName)
    {
        Ui.Begin();
        var c = new Common();
        c.Prefabs = Prefabs.Create();
        c.Canvas = Ui.Rect("Canvas", null, 1080, 1920);
        c.UI = Ui.Rect(uiName, c.Canvas, 1080, 1920);
        c.Sound = Ui.Audio("AudioSound", null);
        c.Effect = Ui.Audio("AudioEffect", null);
        // The Initializer gets the FirebaseUtil prefab, which carries the remote-config defaults
        // from Prefabs.RemoteDefaults.
        c.Initializer = Ui.Obj("Initializer", null).AddComponent<Initializer>();
        c.Initializer.FirebaseUtilPrefab = c.Prefabs.FirebaseUtil;

        var pmRt = Ui.Rect("PopupManager", c.Canvas, 1080, 1920);
        var pm = pmRt.gameObject.AddComponent<PopupManager>();
        pm.AudioSource = pmRt.gameObject.AddComponent<AudioSource>();
        pm.Canvas = c.Canvas.gameObject;
        // The mask lies between the earlier popups and the top one: only the top popup takes a press.
        pm.PopupParent = Ui.Rect("PopupParent", pmRt, 1080, 1920).gameObject;
        // Creation order sets sibling order and therefore draw order. PopupParent comes first, the
        // mask after it, then PopupedParent. Moving the mask line changes what a press can reach,
        // and Commands.Click relies on this layout.
        pm.Mask = Ui.Image("PopupMask", pmRt, 1080, 1920, false).gameObject;
        pm.PopupedParent = Ui.Rect("PopupedParent", pmRt, 1080, 1920).gameObject;
        pm.SandClock = Ui.Image("SandClock", pmRt, 200, 200, false).gameObject;
        pm.WaitPopup = Ui.Image("WaitPopup", pmRt, 600, 300, false).gameObject;
        // SandClock and WaitPopup start hidden. They are added as markers so the screen text names
        // them while they are shown.
        Markers.Add("SandClock");
        Markers.Add("WaitPopup");
        pm.ShowSizeCurve = Ui.Curve(0, 1);
        pm.HideSizeCurve = Ui.Curve(1, 0);
        pm.AudioPopupShow = Ui.Clip("PopupShow");
        pm.AudioPopupHide = Ui.Clip("PopupHide");
        c.Pm = pm;
        c.Popups = pm.PopupParent.transform;

        // The message popup's OK button hides it through pm.HidePopup, with the popup as the
        // argument.
        var message = Popup(c, "PopupMessage");
        message.AddComponent<PopupMessage>().Message = Ui.Text("Message", message.transform);
        Ui.Button("MessageOkButton", message.transform, pm, "HidePopup", message);
        pm.PopupMessage = message;

        var confirm = Popup(c, "PopupConfirm");
        var yes = Ui.Button("ConfirmYesButton", confirm.transform);
        var no = Ui.Button("ConfirmNoButton", confirm.transform, pm, "HidePopup", confirm);
        // Yes gets no handler when created and is wired to pc.OnUIConfirm once the PopupConfirm
        // component exists. No only hides the popup.
        var pc = Ui.Async<PopupConfirm>(confirm, new Button[] { yes, no });
        pc.Message = Ui.Text("Message", confirm.transform, "", 200);
        Ui.Listen(yes, pc, "OnUIConfirm");
        pm.PopupConfirm = confirm;
        return c;
    }

    /// <summary>
    /// Each popup is a 960 x 1200 rect under PopupParent, created hidden.
    /// </summary>
    static GameObject Popup(Common c, string name)
    {
        return Ui.Rect(name, c.Popups, 960, 1200, 0, 0, false).gameObject;
    }

    // The popups every scene has, their buttons calling the scene's controller (ctl).
    static GameObject PopupOption(Common c, MonoBehaviour ctl)
    {
        var p = Popup(c, "PopupOption");
        var o = p.AddComponent<PopupOption>();
        // home is null for the Level and Game controllers, which decides both the sign-in buttons
        // and how the close button is wired.
        var home = ctl as HomeController;
        // On Home these are buttons calling HomeController. Elsewhere they are plain objects of
        // the same name and active state.
        o.SignInButton = HomeOnly(p, "SignInButton", home, "OnUISignInPopup", true);
        // Set up signed out: a first launch whose sign-in prompt is closed never calls SetLogin.
        o.SignOutButton = HomeOnly(p, "SignOutButton", home, "OnUISignOut", false);
        o.DeleteAccountButton = HomeOnly(p, "DeleteAccountButton", home, "OnUIDeleteAccount", false);
        // Achieve and LeaderBoard call whichever controller is passed in, and both start hidden.
        o.AchieveButton = Ui.Button("AchieveButton", p.transform, ctl, "OnUIAchieve", active: false).gameObject;
        o.LeaderBoardButton = Ui.Button("LeaderBoardButton", p.transform, ctl, "OnUILeaderBoard", active: false).gameObject;
        o.UserName = Ui.Text("UserName", p.transform, "", 300, false);
        o.UserEmail = Ui.Text("UserEmail", p.transform, "", 200, false);
        // The toggles are kept on c so the scene builder can hand them to its controller after
        // this returns.
        c.ButtonSound = Ui.Toggle("ButtonSound", "SoundOn", "SoundOff", p.transform, ctl, "OnUISettingSound");
        c.ButtonMusic = Ui.Toggle("ButtonMusic", "MusicOn", "MusicOff", p.transform, ctl, "OnUISettingMusic");
        Ui.Button("PowerButton", p.transform, ctl, "OnUISettingPower");
        // Home's OnUIHideSetting hides the popup; Level's does nothing and Game has none, so there the
        // button hides it through the PopupManager.
        var close = Ui.Button("OptionCloseButton", p.transform);
        // The result on each scene: Home wires only OnUIHideSetting, Level wires HidePopup and
        // then OnUIHideSetting, and Game wires only HidePopup.
        if (home == null)
            Ui.Listen(close, c.Pm, "HidePopup", p);
        if (!(ctl is GameController))
            Ui.Listen(close, ctl, "OnUIHideSetting");
        return p;
    }

    // Sign-in, sign-out and deletion are handled on the home scene only; elsewhere PopupOption just
    // hides them, so they are no buttons there.
    static GameObject HomeOnly(GameObject popup, string name, HomeController home, string method, bool active)
    {
        // Either way the popup gets a GameObject of that name under it with the given active
        // state.
        return home == null ? Ui.Obj(name, popup.transform, active) : Ui.Button(name, popup.transform, home, method, active: active).gameObject;
    }

    static GameObject PopupQuit(Common c, MonoBehaviour ctl)
    {
        var p = Popup(c, "PopupQuit");
        var q = p.AddComponent<PopupQuit>();
        // The link button starts hidden, calls pm.OnGoMyGame, and holds LinkImage as its child.
        var link = Ui.Button("LinkButton", p.transform, c.Pm, "OnGoMyGame", active: false);
        q.LinkButton = link.gameObject;
        q.LinkImage = Ui.Image("LinkImage", link.transform, 600, 300);
        // PowerOff goes to the scene's controller, while cancel only hides the quit popup.
        Ui.Button("PowerOffButton", p.transform, ctl, "OnUIPowerOff");
        Ui.Button("QuitCancelButton", p.transform, c.Pm, "HidePopup", p);
        return p;
    }

    static GameObject PopupAddPoint(Common c, MonoBehaviour ctl)
    {
        var p = Popup(c, "PopupAddPoint");
        var a = p.AddComponent<PopupAddPoint>();
        // RewardPoint and InvitePoint are the texts PopupAddPoint fills. Both action buttons call
        // the controller.
        a.Point = Ui.Text("RewardPoint", p.transform, "", 200);
        a.PointInvite = Ui.Text("InvitePoint", p.transform, "", 100);
        Ui.Button("RewardAdButton", p.transform, ctl, "OnUIRewardAdStart");
        Ui.Button("InviteButton", p.transform, ctl, "OnUIInviteFriend");
        // The Test rect at y -400 groups the debug controls. ChangePoint is built on every scene,
        // even where no point buttons go with it.
        a.Test = Ui.Rect("Test", p.transform, 900, 200, 0, -400).gameObject;
        a.ChangePoint = Ui.Input("ChangePoint", a.Test.transform);
        // Only GameController handles the debug point buttons.
        if (ctl is GameController)
        {
            Ui.Button("TestPointUpButton", a.Test.transform, ctl, "OnUITestPointUp");
            Ui.Button("TestPointDownButton", a.Test.transform, ctl, "OnUITestPointDown");
        }
        Ui.Button("AddPointCloseButton", p.transform, c.Pm, "HidePopup", p);
        return p;
    }

    static GameObject PopupRating(Common c, MonoBehaviour ctl)
    {
        var p = Popup(c, "PopupRating");
        // Rate calls the controller's OnClosePopupAppRating, and "later" only hides the popup
        // through the manager.
        Ui.Button("RateButton", p.transform, ctl, "OnClosePopupAppRating");
        Ui.Button("RateLaterButton", p.transform, c.Pm, "HidePopup", p);
        return p;
    }

    // The screen's setting, add-point and rating buttons.
    static void ScreenButtons(Transform ui, MonoBehaviour ctl)
    {
        // The same three names on every screen, so "click SettingButton" reaches whichever
        // controller the scene has.
        Ui.Button("SettingButton", ui, ctl, "OnUISettingClick");
        Ui.Button("AddPointButton", ui, ctl, "OnUIAddPoint");
        Ui.Button("RatingButton", ui, ctl, "OnUIRate");
    }

    // ---------------------------------------------------------------- HomeScene

    static void BuildHome()
    {
        // Home's controller gets the util and music prefabs, the shared manager, canvas and audio
        // sources before any screen object is built.
        var c = BuildCommon("HomeUI");
        var h = Ui.Obj("HomeController", null).AddComponent<HomeController>();
        // The version 100 matches the "(100)" shown in VersionText.
        h.version = 100;
        h.ServerUtilPrefab = c.Prefabs.ServerUtil;
        h.NotificationUtilPrefab = c.Prefabs.NotificationUtil;
        h.AdMobUtilPrefab = c.Prefabs.AdMobUtil;
        h.MusicSourcePrefab = c.Prefabs.Music;
        h.PopupMngr = c.Pm;
        h.Canvas = c.Canvas;
        h.Initializer = c.Initializer;
        h.AudioSound = c.Sound;
        h.AudioEffect = c.Effect;
        h.AudioAddPoint = Ui.Clip("AddPoint");

        var ui = c.UI;
        h.VersionText = Ui.Text("VersionText", ui, "Ver 1.0.0 (100)", -900);
        h.PointBar = Ui.PointBar("PointBar", ui, false);
        // ButtonStart starts hidden, and StartText is its child.
        h.ButtonStart = Ui.Button("ButtonStart", ui, h, "OnUIStartClick", active: false);
        h.StartText = Ui.Text("StartText", h.ButtonStart.transform);
        h.CommingSoon = Ui.Text("CommingSoon", ui, "Coming soon", -600, false).gameObject;
        h.CityBtnParent = Ui.Rect("CityBtnParent", ui, 1000, 1200, 0, -200, false).gameObject;
        h.CityBtns = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // Each city button listens to its own CityBtn.OnUIClick rather than the controller.
            // Its bar and background start at the full CityBarWidth of 600.
            var b = Ui.Button("CityBtn" + i, h.CityBtnParent.transform);
            var cb = b.gameObject.AddComponent<CityBtn>();
            Ui.Listen(b, cb, "OnUIClick");
            cb.Title = Ui.Text("CityTitle" + i, b.transform);
            cb.ProgressBarBackground = Ui.Image("CityProgressBg" + i, b.transform, CityBarWidth, 30);
            cb.ProgressBar = Ui.Image("CityProgress" + i, b.transform, CityBarWidth, 30);
            h.CityBtns[i] = b.gameObject;
        }
        ScreenButtons(ui, h);

        h.PopupOption = PopupOption(c, h);
        h.ButtonSound = c.ButtonSound;
        h.ButtonMusic = c.ButtonMusic;
        h.PopupQuit = PopupQuit(c, h);

        var login = Popup(c, "PopupLogin");
        // Button name and handler pairs. The buttons are built in table order and passed to
        // PopupLogin in that order, with close last.
        string[,] providers = { { "GoogleButton", "OnUILoginGoogle" }, { "GooglePlayButton", "OnUILoginGooglePlay" },
            { "FacebookButton", "OnUILoginFacebook" }, { "TwitterButton", "OnUILoginTwitter" }, { "EmailButton", "OnUILoginEmailPopup" },
            { "AnonymousButton", "OnUILoginAnonymous" }, { "LoginCloseButton", "OnUICloseLogin" } };
        var buttons = new Button[providers.GetLength(0)];
        for (int i = 0; i < buttons.Length; i++)
            buttons[i] = Ui.Button(providers[i, 0], login.transform, h, providers[i, 1]);
        Ui.Async<PopupLogin>(login, buttons);
        h.PopupLogin = login;

        var emailLogin = Popup(c, "PopupEmailLogin");
        // These names are what "type PopupEmailLogin.Email text" reaches. Commands first looks for
        // a public InputField field called Email on the popup's components, then for a child named
        // Email.
        var email = Ui.Input("Email", emailLogin.transform);
        var passwd = Ui.Input("Passwd", emailLogin.transform);
        var el = Ui.Async<PopupEmailLogin>(emailLogin, new Button[] {
            Ui.Button("EmailSignInButton", emailLogin.transform, h, "OnUIEmailSignIn"),
            Ui.Button("CreateAccountButton", emailLogin.transform, h, "OnUICreateEmailAccountPopup"),
            Ui.Button("ForgotPasswdButton", emailLogin.transform, h, "OnUIForgetPasswdPopup") }, email, passwd);
        // The fields are set on the component that Ui.Async returned, after it was given the
        // buttons and inputs.
        el.Email = email;
        el.Passwd = passwd;
        h.PopupEmailLogin = emailLogin;

        var create = Popup(c, "PopupEmailCreate");
        var name = Ui.Input("Name", create.transform);
        var cEmail = Ui.Input("Email", create.transform);
        var cPasswd = Ui.Input("Passwd", create.transform);
        // A single CreateButton goes to OnUICreateEmail, and the three inputs are passed in the
        // order Name, Email, Passwd.
        var ec = Ui.Async<PopupEmailCreate>(create, new Button[] { Ui.Button("CreateButton", create.transform, h, "OnUICreateEmail") }, name, cEmail, cPasswd);
        ec.Name = name;
        ec.Email = cEmail;
        ec.Passwd = cPasswd;
        h.PopupEmailCreate = create;

        var reset = Popup(c, "PopupEmailReset");
        var rEmail = Ui.Input("Email", reset.transform);
        // The reset popup's Email field is assigned in the same statement as the Async call.
        Ui.Async<PopupEmailReset>(reset, new Button[] { Ui.Button("ResetButton", reset.transform, h, "OnUIResetEmail") }, rEmail).Email = rEmail;
        h.PopupEmailReset = reset;

        var result = Popup(c, "PopupEmailResetResult");
        // The result popup has only a message and no button built here.
        result.AddComponent<PopupEmailResetResult>().Message = Ui.Text("Message", result.transform);
        h.PopupEmailResetResult = result;

        // Home reuses the manager's shared message and confirm popups instead of building its own.
        h.PopupMessage = c.Pm.PopupMessage;
        h.PopupConfirm = c.Pm.PopupConfirm;
        h.PopupAddPoint = PopupAddPoint(c, h);
        h.PopupRating = PopupRating(c, h);
    }

    // ---------------------------------------------------------------- LevelScene

    static void BuildLevel()
    {
        // Level's controller gets the same prefabs as Game's, including FirebaseUtil, which Home's
        // controller does not get.
        var c = BuildCommon("LevelUI");
        var l = Ui.Obj("LevelController", null).AddComponent<LevelController>();
        l.MusicSourcePrefab = c.Prefabs.Music;
        l.ServerUtilPrefab = c.Prefabs.ServerUtil;
        l.NotificationUtilPrefab = c.Prefabs.NotificationUtil;
        l.AdMobUtilPrefab = c.Prefabs.AdMobUtil;
        l.FirebaseUtilPrefab = c.Prefabs.FirebaseUtil;
        l.initializer = c.Initializer;
        l.PopupMngr = c.Pm;
        l.AudioSound = c.Sound;
        l.AudioEffect = c.Effect;
        l.AudioAddPoint = Ui.Clip("AddPoint");

        var ui = c.UI;
        l.Title = Ui.Text("Title", ui, "", 880);
        l.PointBar = Ui.PointBar("PointBar", ui);
        // BackButton is specific to Level and Game. The three shared screen buttons follow it.
        Ui.Button("BackButton", ui, l, "OnUIBackClick");
        ScreenButtons(ui, l);

        // The scroll area is a zero-size rect given offsets of 200 at the bottom and 300 at the
        // top.
        var scroll = Ui.Rect("ScrollRect", ui, 0, 0);
        scroll.offsetMin = new Vector2(0, 200);
        scroll.offsetMax = new Vector2(0, -300);
        l.ScrollRect = scroll.gameObject.AddComponent<ScrollRect>();
        // Two 480 px columns fill 1080 (40+480+40+480+40). Fifty buttons make 25 rows of 480 plus
        // 40 spacing, and 25 × 520 + 40 = 13040 for the view height.
        var view = Ui.Rect("ViewParent", scroll, 1080, 25 * 520 + 40);
        var grid = view.gameObject.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(480, 480);
        grid.spacing = new Vector2(40, 40);
        grid.padding = new RectOffset(40, 40, 20, 20);
        l.ViewParent = view.gameObject;
        // LevelButton1 to LevelButton50, each listening to its own LevelButton.OnButtonClick.
        l.LevelButtons = new LevelButton[50];
        for (int i = 0; i < 50; i++)
        {
            var b = Ui.Button("LevelButton" + (i + 1), view);
            // Each button's size is set to the grid's cell size, 480 x 480.
            b.GetComponent<RectTransform>().sizeDelta = grid.cellSize;
            var lb = b.gameObject.AddComponent<LevelButton>();
            Ui.Listen(b, lb, "OnButtonClick");
            // All 50 buttons share the same seven thumbnail prefabs.
            lb.CellPrefab = c.Prefabs.CellImages;
            lb.LevelNoText = Ui.Text("LevelNoText", b.transform);
            lb.SmallLevelNoText = Ui.Text("SmallLevelNoText", b.transform, "", 200);
            lb.Lock = Ui.Image("Lock", b.transform, 120, 120).gameObject;
            lb.Unlock = Ui.Image("Unlock", b.transform, 480, 480).gameObject;
            lb.Cells = Ui.Rect("Cells", b.transform, 480, 480);
            l.LevelButtons[i] = lb;
        }

        l.PopupOption = PopupOption(c, l);
        l.ButtonSound = c.ButtonSound;
        l.ButtonMusic = c.ButtonMusic;
        l.PopupAddPoint = PopupAddPoint(c, l);
        l.PopupQuit = PopupQuit(c, l);
        l.PopupRating = PopupRating(c, l);
    }

    // ---------------------------------------------------------------- GameScene

    static Animator SpinAnimator(GameObject go, string format)
    {
        // Three clips are built from the format: "{0}Spin" gives GoldSpin, SilverSpin and
        // BronzeSpin. Each gets 0.5f, "Finished" and i + 1, so Gold gets 1, Silver 2 and Bronze 3.
        var an = go.AddComponent<Animator>();
        string[] medals = { "Gold", "Silver", "Bronze" };
        for (int i = 0; i < 3; i++)
            an.AddClip(string.Format(format, medals[i]), 0.5f, "Finished", i + 1);
        // AnimationReturn goes on the same object, after its Animator.
        go.AddComponent<AnimationReturn>();
        return an;
    }

    static void BuildGame()
    {
        var c = BuildCommon("GameUI");
        var g = Ui.Obj("GameController", null).AddComponent<GameController>();
        // DebugLevel is copied when the scene is built. A later change takes effect only on the
        // next GameScene build.
        g.DebugLevel = DebugLevel;
        g.MusicSourcePrefab = c.Prefabs.Music;
        g.ServerUtilPrefab = c.Prefabs.ServerUtil;
        g.NotificationUtilPrefab = c.Prefabs.NotificationUtil;
        g.AdMobUtilPrefab = c.Prefabs.AdMobUtil;
        g.FirebaseUtilPrefab = c.Prefabs.FirebaseUtil;
        g.initializer = c.Initializer;
        g.PopupMngr = c.Pm;
        g.IntroCurve = Ui.Curve(0, 1);
        g.IntroHideCurve = Ui.Curve(1, 0);
        g.SuccessCurve = Ui.Curve(0, 1);
        g.MedalSpinSpeedCurve = Ui.Curve(3, 1);
        // Colours in gold, silver, bronze order, the same order as the medal clips.
        g.MedalColor = new Color[] { new Color(1f, 0.84f, 0f), new Color(0.75f, 0.75f, 0.75f), new Color(0.8f, 0.5f, 0.2f) };
        g.Canvas = c.Canvas;

        // World objects: the cells, the tutorial hand, the warning overlay and the success sparkle.
        var mngr = Ui.Obj("CellMngr", null).AddComponent<CellMngr>();
        // The eight cell prefabs go in Prefabs.CellPrefabs order.
        mngr.CellPrefab = c.Prefabs.Cells;
        mngr.CurveRotate = Ui.Curve(0, 1);
        var hand = Ui.Obj("Hand", null, false);
        hand.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("hand");
        mngr.Hand = hand;
        // Commands.Tap finds the tiles through this field, by way of the first GameController.
        g.CellMngr = mngr;
        g.CellParent = mngr.gameObject;
        // Warning starts hidden and is named in the screen text only while shown.
        g.Warning = Ui.Obj("Warning", null, false);
        g.Warning.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("warning");
        g.Spark2 = Ui.Obj("Spark2", null, false).AddComponent<Spine.Unity.SkeletonAnimation>();
        Markers.UnionWith(new[] { "Hand", "Warning", "Spark2" });

        var ui = c.UI;
        // A full-screen game mask, created hidden.
        g.Mask = Ui.Image("GameMask", ui, 1080, 1920, false).gameObject;
        // The 984 x 1032 play area sits 136 below centre.
        g.GameArea = Ui.Rect("GameArea", ui, 984, 1032, 0, -136);
        g.LevelNo = Ui.Text("LevelNo", ui, "", 880);
        g.Point = Ui.Text("Point", ui, "", 880);
        g.PointBar = Ui.PointBar("PointBar", ui);
        Ui.Button("BackButton", ui, g, "OnUIBackClick");
        ScreenButtons(ui, g);
        Ui.Button("PauseButton", ui, g, "OnUIPauseClick");

        // The HUD starts hidden. Its progress bar holds the fill, the seconds text and the marks.
        g.HUD = Ui.Rect("HUD", ui, 1080, 120, 0, 700, false).gameObject;
        var hudRt = Ui.Rect("HUDProgress", g.HUD.transform, 600, 60);
        var bar = hudRt.gameObject.AddComponent<ProgressBar>();
        bar.Fill = Ui.Image("HUDFill", hudRt, 600, 60);
        bar.SecondText = Ui.Text("HUDSecond", hudRt);
        // Only two marks, gold and silver.
        bar.MedalMarks = new GameObject[] { Ui.Image("GoldMark", hudRt, 40, 40).gameObject, Ui.Image("SilverMark", hudRt, 40, 40).gameObject };
        Markers.UnionWith(new[] { "GoldMark", "SilverMark" });
        SpinAnimator(hudRt.gameObject, "{0}Spin");
        g.HUDProgress = bar;
        // Both AddSecondButton and the fail popup's BuySecondsButton call OnUIAddSecond.
        Ui.Button("AddSecondButton", g.HUD.transform, g, "OnUIAddSecond");

        g.SuccessMedal = Ui.Image("SuccessMedal", ui, 300, 300).gameObject;
        SpinAnimator(g.SuccessMedal, "Success{0}Spin");
        g.MedalText = Ui.Text("MedalText", ui, "", 250);
        g.Success = Ui.Text("Success", ui, "Success!", 400, false);
        g.Success.gameObject.AddComponent<Outline>();
        g.Fail = Ui.Text("Fail", ui, "Fail", 400, false);
        g.Fail.gameObject.AddComponent<Outline>();
        // The next and both retry buttons start hidden. The controller holds their Images, and
        // RetrySBtn and RetryBtn call the same OnUIRetry.
        g.NextBtn = Ui.Button("NextBtn", ui, g, "OnUINext", active: false).GetComponent<Image>();
        g.RetrySBtn = Ui.Button("RetrySBtn", ui, g, "OnUIRetry", active: false).GetComponent<Image>();
        g.RetryBtn = Ui.Button("RetryBtn", ui, g, "OnUIRetry", active: false).GetComponent<Image>();
        // PlusPoint starts hidden, with its icon as a child.
        g.PlusPoint = Ui.Text("PlusPoint", ui, "", 0, false);
        g.PlusPointIcon = Ui.Image("PlusPointIcon", g.PlusPoint.transform, 60, 60);
        g.FinishLevel = Ui.Image("FinishLevel", ui, 400, 120, false);
        g.FinishLevelNo = Ui.Text("FinishLevelNo", g.FinishLevel.transform);
        // TestResultLogBtn calls OnUITestServerResultLog, and TestResult sits at the top.
        g.TestResultLogBtn = Ui.Button("TestResultLogBtn", ui, g, "OnUITestServerResultLog").gameObject;
        g.TestResult = Ui.Text("TestResult", ui, "", -880);
        g.PauseText = Ui.Text("PauseText", ui, "Pause", 0, false).gameObject;

        g.AudioSound = c.Sound;
        g.AudioEffect = c.Effect;
        g.AudioWin = Ui.Clip("Win");
        g.AudioLose = Ui.Clip("Lose");
        g.AudioPointUp = Ui.Clip("PointUp");
        g.AudioTab = Ui.Clip("Tab");
        g.AudioWarning = Ui.Clip("Warning");
        g.AudioHideMedal = Ui.Clip("HideMedal");
        g.AudioShowComplete = Ui.Clip("ShowComplete");
        g.AudioShowComplete2 = Ui.Clip("ShowComplete2");
        g.AudioAddPoint = Ui.Clip("AddPoint");
        g.AudioCityComplete = Ui.Clip("CityComplete");

        // Popups.
        var start = Popup(c, "PopupLevelStart");
        // The start popup shows level, mission, time limit and the three medal images in gold,
        // silver, bronze order.
        var ls = start.AddComponent<PopupLevelStart>();
        ls.LevelNo = Ui.Text("StartLevelNo", start.transform, "", 300);
        ls.Mission = Ui.Text("Mission", start.transform, "", 100);
        ls.TimeLimit = Ui.Text("TimeLimit", start.transform, "", -100);
        ls.Medals = new GameObject[] {
            Ui.Image("StartGoldMedal", start.transform).gameObject,
            Ui.Image("StartSilverMedal", start.transform).gameObject,
            Ui.Image("StartBronzeMedal", start.transform).gameObject };
        Markers.UnionWith(new[] { "StartGoldMedal", "StartSilverMedal", "StartBronzeMedal" });
        g.PopupLevelStart = start;

        g.PopupRating = PopupRating(c, g);
        g.PopupOption = PopupOption(c, g);
        g.ButtonSound = c.ButtonSound;
        g.ButtonMusic = c.ButtonMusic;

        var add = Popup(c, "PopupAddSecond");
        var ps = add.AddComponent<PopupAddSecond>();
        ps.PointBar = Ui.PointBar("AddSecondPointBar", add.transform);
        // One button per SecondPoints pair, each passing its index. With three pairs this gives
        // AddSecondBtn0 to AddSecondBtn2 with arguments 0, 1 and 2.
        int n = Prefabs.SecondPoints.GetLength(0);
        ps.AddSecondBtns = new Button[n];
        ps.AddSecondTexts = new Text[n];
        for (int i = 0; i < n; i++)
        {
            ps.AddSecondBtns[i] = Ui.Button("AddSecondBtn" + i, add.transform, g, "OnUIAddSecondSelect", i);
            ps.AddSecondTexts[i] = Ui.Text("AddSecondText" + i, ps.AddSecondBtns[i].transform);
        }
        // Three GameTime texts start at "0", and three GameTimeAdd texts start empty.
        ps.GameTime = new Text[3];
        ps.GameTimeAdd = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            ps.GameTime[i] = Ui.Text("GameTime" + i, add.transform, "0", 300);
            ps.GameTimeAdd[i] = Ui.Text("GameTimeAdd" + i, add.transform, "", 200);
        }
        ps.NumberUpCurve = Ui.Curve(0, 1);
        ps.Audio = add.AddComponent<AudioSource>();
        ps.AudioDing = Ui.Clip("Ding");
        ps.StartButton = Ui.Button("AddSecondStartButton", add.transform, g, "OnUIAddSecondStart");
        // The close button calls OnUIAddSecondStart, the same as the start button.
        Ui.Button("AddSecondCloseButton", add.transform, g, "OnUIAddSecondStart");
        g.PopupAddSecond = add;

        g.PopupAddPoint = PopupAddPoint(c, g);
        g.PopupQuit = PopupQuit(c, g);

        var complete = Popup(c, "PopupComplete");
        var pc = complete.AddComponent<PopupComplete>();
        pc.Message = Ui.Text("CompleteMessage", complete.transform);
        pc.Audio = complete.AddComponent<AudioSource>();
        pc.Clip = Ui.Clip("Complete");
        // The complete popup is closed through the manager's HidePopup.
        Ui.Button("CompleteOkButton", complete.transform, c.Pm, "HidePopup", complete);
        g.PopupComplete = complete;

        var fail = Popup(c, "PopupLevelFail");
        fail.AddComponent<PopupLevelFail>();
        Ui.Text("TimeOverText", fail.transform, "Time over", 300);
        Ui.Button("BuySecondsButton", fail.transform, g, "OnUIAddSecond");
        // Give up calls OnUICloseLevelFail, and buying seconds reopens the add-seconds flow.
        Ui.Button("GiveUpButton", fail.transform, g, "OnUICloseLevelFail");
        g.PopupLevelFail = fail;
    }
}
