/*
 * Sets up Firebase services through one persistent MonoBehaviour singleton and wraps sign-in for
 * several providers. The static Init instantiates the prefab once. The instance Init then
 * configures auth, remote config, dynamic links and the database from inspector fields, and logs
 * the instance ID token. Auth creates at most one provider object per sign-in type and picks the
 * current one in CheckAndReadySignIn. Every provider shares Auth's FirebaseAuth and SignInState,
 * whose SignType is persisted in PlayerPrefs. Provider SignIn methods report through callbacks run
 * from task continuations, and set SignType only on success.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Auth;
using Firebase.InstanceId;
using Firebase.RemoteConfig;
using Firebase.Analytics;
using Firebase.DynamicLinks;
using Google;
using TwitterKit.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Threading.Tasks;

public class FirebaseUtil : MonoBehaviour
{
    /// <summary>
    /// The singleton instance, null until the static Init has run.
    /// </summary>
    public static FirebaseUtil I;

    public string webClientId;
    /// <summary>
    /// Default remote-config key/value pairs, passed to RemoteConfig.Init. A duplicate key makes
    /// that Init throw on Dictionary.Add.
    /// </summary>
    public RemoteConfig.ConfigKeyValue[] Configs;
    public string PackageNameAndroid;
    public string PackageNameiOS;
    public string LinkUrl;
    public string FailBackURL;
    public string DatabaseUrl;
    public string P12Filename;
    public string ServiceAccountEmail;
    public string P12Password;
    
    public enum Result
    {
        Success = 0,
        Fail = 1,
        Cancel = 2
    }

    public enum DBResult
    {
        Success = 0,
        Fail = 1,
        NotExist = 2
    }

    /// <summary>
    /// These wrappers exist as soon as the component is created. Init only configures them.
    /// </summary>
    public Auth auth = new Auth();
    public RemoteConfig remoteConfig = new RemoteConfig();
    public Analytics analytics = new Analytics();
    public DynamicLink dynamicLink = new DynamicLink();
    public Database database = new Database();
    
    /// <summary>
    /// A second call returns immediately, so the prefab and callbacks from any later call are
    /// ignored.
    /// </summary>
    public static void Init(GameObject FirebaseUtilPrefab, System.Action actionRemoteConfig, System.Action<Result, string ,string> actionReceiveInvite, System.Action<object, ReceivedDynamicLinkEventArgs> actionReceiveDynamicLink)
    {
        if (null != I)
            return;

        I = GameObject.Instantiate(FirebaseUtilPrefab).GetComponent<FirebaseUtil>();
        I.Init(actionRemoteConfig, actionReceiveInvite, actionReceiveDynamicLink);
        UnityEngine.Object.DontDestroyOnLoad(I);
    }

    public void Init(System.Action actionReadConfig, System.Action<Result, string, string> actionReceiveInvite, System.Action<object, ReceivedDynamicLinkEventArgs> actionReceiveDynamicLink)
    {
        auth.Init(webClientId);
        // Reading SignType here loads the persisted sign-in type, and the matching provider is
        // prepared with no callback.
        auth.CheckAndReadySignIn(I.auth.state.SignType);
        remoteConfig.Init(actionReadConfig, Configs);
        dynamicLink.Init(PackageNameAndroid, PackageNameiOS, LinkUrl, FailBackURL, actionReceiveDynamicLink);
        database.Init(DatabaseUrl, P12Filename, ServiceAccountEmail, P12Password);

        // The instance ID token is only logged. Cancel, fault and completion each produce a
        // different log line.
        Task<string> tokenAsync = FirebaseInstanceId.DefaultInstance.GetTokenAsync();

        tokenAsync.ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>GetToken Canceled");
            }
            else if (task.IsFaulted)
            {
                Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>GetToken Fault. " + task.Exception.Message);
            }
            else if (task.IsCompleted)
            {
                Debug.Log(string.Format(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>Instance ID Token {0}", task.Result));
            }
        });
    }
}

/// <summary>
/// Caches the sign-in type and loads it from PlayerPrefs only on the first property read. A missing
/// key reads as 0, which maps to SignOut.
/// </summary>
public class SignInState
{
    public enum SignInType
    {
        NotAlloc = -1, //타입이 할당되기전에 초기화된 상태
        SignOut = 0,    //로그인된 정보가 없음.
        Google = 1,
        GooglePlay = 2,
        Facebook = 3,
        Twitter = 4,
        Email = 5,
        Anonymous = 6
    }

    public delegate void SignChange(SignInType signType);
    public SignChange OnSignChange;

    SignInType signType = SignInType.NotAlloc;

    public SignInType SignType
    {
        get
        {
            if (signType == SignInType.NotAlloc)
            {
                //최초 읽기
                signType = (SignInType)PlayerPrefs.GetInt(Constant.SignType);
            }
            return signType;
        }
        set
        {
            // Assigning the same value returns early, so PlayerPrefs is written only on real
            // changes.
            if (signType == value)
                return;

            signType = value;

            PlayerPrefs.SetInt(Constant.SignType, (int)signType);            
        }
    }

    /// <summary>
    /// Reads the backing field rather than the property, so it returns false until SignType has
    /// been read or set at least once.
    /// </summary>
    public bool CanSignIn()
    {
        return signType != SignInType.SignOut && signType != SignInType.NotAlloc;
    }
}

/// <summary>
/// Holds the FirebaseAuth instance, one lazily created object per provider, the provider currently
/// chosen, and the shared SignInState that all providers write on success.
/// </summary>
public class Auth
{
	public FirebaseAuth auth;
    string webClientId;

    public AuthEmail email;
    public AuthGoogle google;
    public AuthGooglePlay googlePlay;
    public AuthFacebook facebook;
    public AuthTwitter twitter;
    public AuthAnonymous anonymous;

    public AuthBase currentAuth;

    public SignInState state = new SignInState();

    /// <summary>
    /// Fallback name, used when the Firebase user has no display name.
    /// </summary>
    public string manualDisplayName = string.Empty;
    
    public void Init(string webClientId)
    {
        this.webClientId = webClientId;
	    auth = FirebaseAuth.DefaultInstance;
	    auth.StateChanged += AuthStateChanged;
    }
    
    /// <summary>
    /// Creates the provider for signType on first use, makes it currentAuth, and reports true
    /// through action. SignOut and NotAlloc match no case, so currentAuth stays as it was and
    /// action is never called. Afterwards, a missing Firebase user forces the persisted type to
    /// SignOut.
    /// </summary>
    public void CheckAndReadySignIn(SignInState.SignInType signType, System.Action<bool> action = null)
    {
        Debug.LogFormat("Try CheckAndReadySignIn {0}", signType.ToString());

        // auth is null before Init and after Cleanup.
        if (auth == null)
        {
            Debug.Log("CheckAndReadySignIn. auth == null");
            if (null != action)
                action(false);
            return;
        }

        switch (signType)
        {
            case SignInState.SignInType.Email:
                if (null == email)
                {
                    email = new AuthEmail(auth, state);
                }
                currentAuth = email;
                if (null != action)
                    action(true);
                break;
            case SignInState.SignInType.Google:
                if (null == google)
                {
                    google = new AuthGoogle(auth, state, webClientId);
                    google.Init();
                }
                currentAuth = google;
                if (null != action)
                    action(true);
                break;
            case SignInState.SignInType.GooglePlay:
                if (null == googlePlay)
                {
                    googlePlay = new AuthGooglePlay(auth, state);
                    googlePlay.Init();
                }
                currentAuth = googlePlay;
                if (null != action)
                    action(true);
                break;
            case SignInState.SignInType.Facebook:
                if (null == facebook)
                {
                    // For Facebook's first creation, action is handed to FacebookUtil.Init, so the
                    // caller hears the result later, asynchronously, rather than at once.
                    facebook = new AuthFacebook(auth, state);
                    currentAuth = facebook;
                    facebook.Init(action);
                }
                else
                { 
                    // Once the Facebook provider exists, currentAuth is switched to it only when a
                    // callback is supplied. With a null action, currentAuth is left unchanged.
                    if (null != action)
                    {
                        currentAuth = facebook;
                        action(true);
                    }
                }
                break;
            case SignInState.SignInType.Twitter:
                if (null == twitter)
                {
                    twitter = new AuthTwitter(auth, state);
                    twitter.Init();
                }
                currentAuth = twitter;
                if (null != action)
                    action(true);
                break;
            case SignInState.SignInType.Anonymous:
                if (null == anonymous)
                {
                    anonymous = new AuthAnonymous(auth, state);
                }
                currentAuth = anonymous;
                if (null != action)
                    action(true);
                break;
        }

        //탈퇴신청 했을수도 있으므로 유저정보 갱신
        if (null == auth.CurrentUser)
        {
            // This runs after a provider has been chosen. For example, a persisted Google type
            // with no Firebase user leaves currentAuth set to google while IsSignIn becomes false.
            state.SignType = SignInState.SignInType.SignOut;
        }
    }

    public FirebaseUser GetCurrentUser()
    {
        return auth.CurrentUser;
    }

    /// <summary>
    /// Prefers the Firebase profile name and falls back to manualDisplayName when that is empty.
    /// Returns empty when no user is signed in.
    /// </summary>
    public string GetDisplayName()
    {
        if (null == auth.CurrentUser)
            return string.Empty;

        if (string.IsNullOrEmpty(auth.CurrentUser.DisplayName))
        {
            return manualDisplayName;
        }
        return auth.CurrentUser.DisplayName;
    }

    /// <summary>
    /// The name is kept only in memory, and only while a user is signed in. It is not written to
    /// the Firebase profile.
    /// </summary>
    public void SetDisplayName(string name)
    {
        if (null == auth.CurrentUser)
            return;

        manualDisplayName = name;
    }

    /// <summary>
    /// For email sign-in, returns the display name, a newline, then the account email. With an
    /// empty name it returns just the email. For other sign-in types it returns only the display
    /// name.
    /// </summary>
    public string GetUserInfo()
    {
        if (null == auth.CurrentUser)
            return string.Empty;

        string userInfo = GetDisplayName();

        if (state.SignType == SignInState.SignInType.Email)
        {
            if (false == string.IsNullOrEmpty(userInfo))
            {
                userInfo += System.Environment.NewLine;
            }
            userInfo += auth.CurrentUser.Email;
        }

        return userInfo;
    }

    public string GetEmail()
    {
        if (null != auth.CurrentUser && state.SignType == SignInState.SignInType.Email)
        {
            return auth.CurrentUser.Email;
        }
        return string.Empty;
    }

    public bool IsEmailSignin()
    {
        return state.SignType == SignInState.SignInType.Email;
    }

	/// <summary>
	/// Unsubscribes before dropping the reference, so the handler is detached from the shared
	/// default instance.
	/// </summary>
	public void Cleanup() {
	  if (auth == null) return;
	  auth.StateChanged -= AuthStateChanged;
	  auth = null;
	}

	void AuthStateChanged(object sender, System.EventArgs eventArgs) {
        
	}

	/// <summary>
	/// Delegates to the chosen provider's SignOut, which also clears the persisted type. Does
	/// nothing if no provider has been chosen.
	/// </summary>
	public void SignOut() {
        if (null != currentAuth)
            currentAuth.SignOut();
    }

    /// <summary>
    /// Performs the same test as CanSignIn, but goes through the property, so it triggers the first
    /// PlayerPrefs read.
    /// </summary>
    public bool IsSignIn()
    {
        return state.SignType != SignInState.SignInType.SignOut && state.SignType != SignInState.SignInType.NotAlloc;
    }

    public bool IsSignInGooglePlay()
    {
        return state.SignType == SignInState.SignInType.GooglePlay;
    }
}

/// <summary>
/// Common base for providers, holding the shared FirebaseAuth and SignInState.
/// </summary>
public class AuthBase
{
    public FirebaseAuth auth;
    public SignInState state;
    public bool isInit;

    public AuthBase(FirebaseAuth auth, SignInState state)
    {
        this.auth = auth;
        this.state = state;
    }

    /// <summary>
    /// Signs out of Firebase and persists SignOut. Overrides first sign out of their own provider
    /// SDK, then call this.
    /// </summary>
    public virtual void SignOut()
    {
        auth.SignOut();
        state.SignType = SignInState.SignInType.SignOut;
    }

    /// <summary>
    /// Returns the first inner exception's message, or localized unknown-error text when there are
    /// none.
    /// </summary>
    public string GetExceptionMessage(System.AggregateException exception)
    {
        var innerExps = exception.InnerExceptions;
        if (innerExps.Count > 0)
        {
            return innerExps[0].Message;
        }
        return Lang.I.GetText("ID_UNKNOWN_ERROR", Lang.Language.System);
    }
}

public class AuthEmail : AuthBase
{
    public AuthEmail(FirebaseAuth auth, SignInState state) : base(auth, state)
    {
    }

    /// <summary>
    /// Outcomes are checked in order: cancel, then fault, then success. The profile update is
    /// started but not awaited, so success is reported before the display name is guaranteed to be
    /// saved.
    /// </summary>
    public void CreateAccount(string email, string password, string displayName, System.Action<FirebaseUtil.Result, string> action)
    {        
        auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel, string.Empty);
                return;
            }

            if (task.IsFaulted)
            {
                action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                return;
            }

            // Firebase user has been created.
            Firebase.Auth.FirebaseUser newUser = task.Result;
            Firebase.Auth.UserProfile userProfile = new Firebase.Auth.UserProfile();
            userProfile.DisplayName = displayName;

            newUser.UpdateUserProfileAsync(userProfile);

            state.SignType = SignInState.SignInType.Email;

            action(FirebaseUtil.Result.Success, string.Empty);
        });
    }

    public void SignIn(string email, string password, System.Action<FirebaseUtil.Result, string> action)
    {        
        auth.SignInWithEmailAndPasswordAsync(email, password).ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel, string.Empty);
                return;
            }

            if (task.IsFaulted)
            {
                action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                return;
            }

            // User has successfully signed in
            state.SignType = SignInState.SignInType.Email;

            action(FirebaseUtil.Result.Success, string.Empty);
        });
    }

    /// <summary>
    /// Requires a signed-in Firebase user, since it calls CurrentUser.DeleteAsync directly. On
    /// success the persisted type becomes SignOut.
    /// </summary>
    public void DeleteAccount(System.Action<FirebaseUtil.Result, string> action)
    {
        auth.CurrentUser.DeleteAsync().ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel, string.Empty);
                return;
            }

            if (task.IsFaulted)
            {
                action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                return;
            }

            state.SignType = SignInState.SignInType.SignOut;
            action(FirebaseUtil.Result.Success, string.Empty);
        });
    }

    public void ResetPassword(string email, System.Action<FirebaseUtil.Result, string> action)
    {
        // An empty or null email fails immediately with localized text, and no request is sent.
        if (string.IsNullOrEmpty(email))
        {
            action(FirebaseUtil.Result.Fail, Lang.I.GetText("ID_EMPTY_EMAIL", Lang.Language.System));
            return;
        }

        auth.SendPasswordResetEmailAsync(email).ContinueWith(task => {
            if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel, string.Empty);
                return;
            }

            if (task.IsFaulted)
            {
                action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                return;
            }

            action(FirebaseUtil.Result.Success, string.Empty);
        });
    }
}

/// <summary>
/// Google sign-in needs Init to have built the configuration before SignIn. CheckAndReadySignIn
/// calls Init when it creates this object.
/// </summary>
public class AuthGoogle : AuthBase
{
    public string webClientId;

    Google.GoogleSignInConfiguration configuration;
    
    public AuthGoogle(FirebaseAuth auth, SignInState state, string webClientId) : base(auth, state)
    {
        this.webClientId = webClientId;
    }

    public void Init()
    {
        configuration = new Google.GoogleSignInConfiguration {WebClientId = webClientId, RequestIdToken = true, UseGameSignIn = true};
    }

    public override void SignOut()
    {
        GoogleSignIn.DefaultInstance.SignOut();
        base.SignOut();
    }

    /// <summary>
    /// Works in two steps: Google sign-in yields an ID token, which FirebaseGoogleSignIn exchanges
    /// for a Firebase session. Here the fault test runs before the cancel test.
    /// </summary>
    public void SignIn(System.Action<FirebaseUtil.Result, string> action)
    {
        GoogleSignIn.Configuration = configuration;
        GoogleSignIn.DefaultInstance.SignIn().ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));                
            }
            else if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel, string.Empty);
            }
            else
            {
                string idToken = task.Result.IdToken;
                FirebaseGoogleSignIn(idToken, action);
            }
        });
    }

    private void FirebaseGoogleSignIn(string idToken, System.Action<FirebaseUtil.Result, string> action)
    {        
        // The credential is built from the ID token alone. The access-token argument is an empty
        // string.
        Credential credential = GoogleAuthProvider.GetCredential(idToken, string.Empty);
        auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel, string.Empty);
                return;
            }

            if (task.IsFaulted)
            {
                action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                return;
            }
            
            // User has successfully signed in
            state.SignType = SignInState.SignInType.Google;
            action(FirebaseUtil.Result.Success, string.Empty);
        });
    }
}

public class AuthGooglePlay : AuthBase
{
    public int currentAchieve; //현재 달성해야하는 업적
    
    [System.Serializable]
    public struct AchieveLevel
    {
        public int score;
        public int level;
        public string googleName;
        public string iosName;
    }

    public AchieveLevel[] Achieves;

    public int currentLevel;
    public int currentScore;
    
    public AuthGooglePlay(FirebaseAuth auth, SignInState state) : base(auth, state)
    {
    }

    /// <summary>
    /// Must run before SignIn so that Social.localUser is backed by Play Games.
    /// </summary>
    public void Init()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .RequestServerAuthCode(false)
            .Build();

        PlayGamesPlatform.InitializeInstance(config);        
        PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Play Games platform. This will make it the default
        // implementation of Social.Active
        PlayGamesPlatform.Activate();
    }
    
    public override void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        base.SignOut();
    }

    /// <summary>
    /// A failed authentication reports Fail with an empty message, and the platform's error string
    /// is not passed on. On success the server auth code is stored in Preference before being
    /// exchanged.
    /// </summary>
    public void SignIn(System.Action<FirebaseUtil.Result, string> action)
    {
        Social.localUser.Authenticate((bool success, string error) =>
        {
            if (success == false)
            {
                action(FirebaseUtil.Result.Fail, string.Empty);
                return;
            }

            Preference.I.AuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
            SignInWithAuthCode(Preference.I.AuthCode, action);
        });
    }

    public void SignInWithAuthCode(string authCode, System.Action<FirebaseUtil.Result, string> action)
    {
        Credential credential = PlayGamesAuthProvider.GetCredential(authCode);

        auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                // Only the cancel callback is dispatched through Task.Run. The fault and success
                // callbacks run inline in the continuation.
                System.Threading.Tasks.Task.Run(() => action(FirebaseUtil.Result.Cancel, string.Empty));
                return;
            }

            if (task.IsFaulted)
            {
                action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                return;
            }
            
            // User has successfully signed in
            state.SignType = SignInState.SignInType.GooglePlay;
            action(FirebaseUtil.Result.Success, string.Empty);
        });
    }

    public void ReportAchievement(string achievementID, double progress, System.Action<bool> action)
    {        
        PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, action);
    }

    public void ShowAchievementUI()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }
    
    //스코어로 back-end get rank 등록하는 API. 레벨이아닌 스코어.
    public void ReportScore(string leaderboardID, int score, System.Action<bool> action)
    {
        // Play Games takes the score first and the leaderboard ID second, the reverse of this
        // method's parameters.
        PlayGamesPlatform.Instance.ReportScore(score,leaderboardID, action);
    }

    /// <summary>
    /// Checks the singleton's persisted sign-in type rather than this object's own state, and opens
    /// nothing unless that type is GooglePlay.
    /// </summary>
    public void ShowLeaderboardUI(string leaderboardId)
    {            
        if (FirebaseUtil.I.auth.IsSignInGooglePlay() == false)
            return;

        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
    }

    public void LoadScores(string leaderboardId)
    {
        PlayGamesPlatform.Instance.LoadScores(leaderboardId, (scores) =>
        {
             //no-op
        });
    }
}

public class AuthFacebook : AuthBase
{
    public AuthFacebook(FirebaseAuth auth, SignInState state) : base(auth, state)
    {
    }

    /// <summary>
    /// Forwards the callback to FacebookUtil.Init, which completes asynchronously on first
    /// initialization.
    /// </summary>
    public void Init(System.Action<bool> action)
    {
        Debug.Log("Try FirebaseUtil.Init");
        FacebookUtil.Init(action);
    }

    public override void SignOut()
    {
        FacebookUtil.SignOut();
        base.SignOut();
    }

    /// <summary>
    /// A Facebook result other than Success also logs out of Facebook, and maps to Fail or Cancel
    /// with an empty message. Only Success goes on to build a Firebase credential from the access
    /// token.
    /// </summary>
    public void SignIn(System.Action<FirebaseUtil.Result, string> action)
    {
        FacebookUtil.SignInFacebook((result, accessToken) =>
        {
            if (result != FacebookUtil.FACEBOOK_RESULT.Success)
            {
                FacebookUtil.SignOut();
                if (result == FacebookUtil.FACEBOOK_RESULT.Fail)
                {
                    action(FirebaseUtil.Result.Fail, string.Empty);
                }
                else if (result == FacebookUtil.FACEBOOK_RESULT.Cancel)
                {
                    action(FirebaseUtil.Result.Cancel, string.Empty);
                }
                return;
            }

            Credential firebaseCredential = FacebookAuthProvider.GetCredential(accessToken);

            auth.SignInWithCredentialAsync(firebaseCredential).ContinueWith(task => {

                if (task.IsCanceled)
                {
                    action(FirebaseUtil.Result.Cancel, string.Empty);
                    return;
                }

                if (task.IsFaulted)
                {                    
                    action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                    return;
                }

                state.SignType = SignInState.SignInType.Facebook;

                // User has successfully signed in
                action(FirebaseUtil.Result.Success, string.Empty);
            });
        });
    }
}

public class AuthTwitter : AuthBase
{
    public AuthTwitter(FirebaseAuth auth, SignInState state) : base(auth, state)
    {
    }

    public void Init()
    {
        Twitter.AwakeInit();
        Twitter.Init();
    }

    /// <summary>
    /// An existing Twitter session is reused without prompting. Otherwise a login runs, and its
    /// error message is passed through on failure.
    /// </summary>
    public void SignIn(System.Action<FirebaseUtil.Result, string> action)
    {
        if (Twitter.Session == null)
        {
            Twitter.LogIn((sess) => LoginComplete(sess, action), (error) => action(FirebaseUtil.Result.Fail, error.message));
        }
        else
        {
            LoginComplete(Twitter.Session, action);
        }
    }

    public void LoginComplete(TwitterSession session, System.Action<FirebaseUtil.Result, string> action)
    {        
        // Builds the Firebase credential from the session's OAuth token and secret.
        Credential credential = TwitterAuthProvider.GetCredential(session.authToken.token, session.authToken.secret);

            auth.SignInWithCredentialAsync(credential).ContinueWith(task => {

                if (task.IsCanceled)
                {
                    action(FirebaseUtil.Result.Cancel, string.Empty);
                    return;
            }

                if (task.IsFaulted)
                {
                    action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                    return;
            }

            // User has successfully signed in
            state.SignType = SignInState.SignInType.Twitter;
            action(FirebaseUtil.Result.Success, string.Empty);
            });        
    }
}

public class AuthAnonymous : AuthBase
{
    public AuthAnonymous(FirebaseAuth auth, SignInState state) : base(auth, state)
    {
    }

    /// <summary>
    /// Signs in without credentials. On success the persisted type becomes Anonymous.
    /// </summary>
    public void SignIn(System.Action<FirebaseUtil.Result, string> action)
    {
        auth.SignInAnonymouslyAsync().ContinueWith(task => {

            if (task.IsCanceled)
            {
                action(FirebaseUtil.Result.Cancel, string.Empty);
                return;
            }

            if (task.IsFaulted)
            {
                action(FirebaseUtil.Result.Fail, GetExceptionMessage(task.Exception));
                return;
            }

            // User has successfully signed in
            state.SignType = SignInState.SignInType.Anonymous;            
            action(FirebaseUtil.Result.Success, string.Empty);
        });
    }
}

/// <summary>
/// Registers remote-config defaults, fetches and activates values, and reads them by key as typed
/// values.
/// </summary>
public class RemoteConfig
{
    [System.Serializable]
    public struct ConfigKeyValue
    {
        public string key;
        public string value;
    }    

    public Sprite MyGameImage;

    public void Init(System.Action action, ConfigKeyValue[] configs)
    {
        System.Collections.Generic.Dictionary<string, object> defaults = new System.Collections.Generic.Dictionary<string, object>();
        // Each key/value pair becomes a default. Dictionary.Add throws if two entries share a key.
        for(int i=0;i<configs.Length;i++)
        {
            defaults.Add(configs[i].key, configs[i].value);
        }

        FirebaseRemoteConfig.SetDefaults(defaults);
        // TimeSpan.Zero requests a fetch regardless of the age of cached values. The continuation
        // activates the fetched values and calls action even when the fetch failed, leaving
        // earlier or default values in effect.
        FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero).ContinueWith(task =>
        {
            FirebaseRemoteConfig.ActivateFetched();
            action();
        });
    }

    public string StringValue(string key)
    {
        return FirebaseRemoteConfig.GetValue(key).StringValue;
    }

    public float FloatValue(string key)
    {
        // The double is narrowed to float, so precision beyond float range is lost.
        return (float)FirebaseRemoteConfig.GetValue(key).DoubleValue;
    }

    public int IntValue(string key)
    {
        // The long is cast to int unchecked, so large values wrap. For example, 3000000000 becomes
        // -1294967296.
        return (int)FirebaseRemoteConfig.GetValue(key).LongValue;
    }

    public bool BoolValue(string key)
    {
        return FirebaseRemoteConfig.GetValue(key).BooleanValue;
    }
}
