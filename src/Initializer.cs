/*
 * Runs the app's start-up as a state machine driven by a coroutine. It initializes Firebase,
 * copies remote config into Preference, optionally loads a cached image, decides how to log in,
 * reads the user's database record and then completes. InitStart resets the state and starts
 * CoInitialize. CoInitialize polls `state` and calls InternalProcessInitialize whenever the value
 * changes. Each step, or the async callback it starts, moves to the next stage by calling
 * ProcessInitialize. Outside code hooks in through the public InitProc and UpdateProc delegates,
 * and the loop ends once ProcessInitComplete sets isFinishInitialize.
 */
using System;
using System.Collections;
using UnityEngine;
using Firebase.DynamicLinks;
using UnityEngine.UI;

public class Initializer : MonoBehaviour
{
    public GameObject FirebaseUtilPrefab;

	public delegate void InitProc();
	public delegate void UpdateProc();
	public InitProc OnFirstLogin;
	public InitProc OnRemoteConfigFetchFinish;
	public InitProc OnErrorReadDatabase;
	public InitProc OnInitializeComplete;
	public UpdateProc OnUpdateSignInInfo;

	public enum InitState : int
	{
		FirebaseInit = 0,
		FetchRemoteConfig,
		Login,
		ReadDatabase,
		FirstTryLogin,
		Complete,
		None,
	}

    /// <summary>
    /// Starts at None because the polling loop also starts its previous state at None, so nothing
    /// runs until a real stage is set.
    /// </summary>
    private InitState state = InitState.None;
	private bool isFinishInitialize = false;

	public void InitStart()
    {
		isFinishInitialize = false;
		state = InitState.None;
		// StartCoroutine runs the loop up to its first yield at once, while the state is still
		// None. The FirebaseInit set on the next line is picked up on a later poll.
		StartCoroutine(CoInitialize());
		ProcessInitialize(InitState.FirebaseInit);
		
		PopupManager.I.ShowProgressBar(true);
    }

	private IEnumerator CoInitialize()
	{
		var prevState = InitState.None;
		// After a stage runs, `continue` re-checks without waiting. A handler that sets the next
		// state synchronously, such as ProcessLogin choosing Complete, is handled in the same
		// frame.
		while( isFinishInitialize == false ) {
			if (state != prevState) {
				prevState = state;
				// A stage runs only on a change of value, so setting the same state twice in a row
				// does not run it again.
				InternalProcessInitialize(state);
				continue;
			}

			yield return new WaitForSeconds(0.01f);
		}
	}

	public void ProcessInitialize(InitState newState)
    {
		state = newState;
    }

	void InternalProcessInitialize(InitState state)
	{
		switch(state)
		{
			case InitState.FirebaseInit:
				ProcessFirebaseInit();
				break;
            case InitState.FetchRemoteConfig:
                ProcessFetchRemoteConfig();
                break;
			case InitState.Login:
				ProcessLogin();
				break;
			case InitState.FirstTryLogin:
				ProcessFirstTryLogin ();
				break;
			case InitState.ReadDatabase:
				ProcessReadDatabase();
				break;
			case InitState.Complete:
				ProcessInitComplete();
				break;
		}
	}

	private static Action<FirebaseUtil.Result, string> signInCallback;
	public void ProcessFirebaseInit()
	{
		// OnFetchRemoteConfig is the callback that advances to FetchRemoteConfig. The Google Play
		// sign-in result below is ignored.
		FirebaseUtil.Init(FirebaseUtilPrefab, OnFetchRemoteConfig, OnActionReceiveInvite, OnActionReceiveDynamicLink);
		if (FirebaseUtil.I.auth.state.SignType == SignInState.SignInType.GooglePlay) {
			FirebaseUtil.I.auth.googlePlay.SignIn (
				(FirebaseUtil.Result result, string error) => {
				}
			);
		}
	}

    public void OnFetchRemoteConfig()
    {
		ProcessInitialize(InitState.FetchRemoteConfig);
    }

    public void ProcessFetchRemoteConfig()
    {
        var adRandomBase = FirebaseUtil.I.remoteConfig.IntValue(Constant.ParameterAdRandomBase);
        var adDisplaySecond = FirebaseUtil.I.remoteConfig.FloatValue(Constant.ParameterAdDisplaySecond);
        var pointInfo = FirebaseUtil.I.remoteConfig.StringValue(Constant.ParameterPointInfo);
        var remoteMgImgVer = FirebaseUtil.I.remoteConfig.IntValue(Constant.ParameterMyGameImageVersion);
		var remoteMgImgUrl = FirebaseUtil.I.remoteConfig.StringValue(Constant.ParameterMyGameImageUrl);
		var remoteMgLink = FirebaseUtil.I.remoteConfig.StringValue(Constant.ParameterMyGamesLink);
		// Only the value 1 turns result logging on; any other integer turns it off.
		var isWriteResultLog = FirebaseUtil.I.remoteConfig.IntValue(Constant.ParameterIsWriteResultLog) == 1;
		var remoteServerUrl = FirebaseUtil.I.remoteConfig.StringValue(Constant.ParameterServerUrl);
		var remoteAdStartLevel = FirebaseUtil.I.remoteConfig.IntValue (Constant.ParameterAdStartLevel);

        Preference.I.NotifyHour = FirebaseUtil.I.remoteConfig.IntValue(Constant.ParameterNotifyHour);
        Preference.I.NotifyMinute = FirebaseUtil.I.remoteConfig.IntValue(Constant.ParameterNotifyMinute);
        Preference.I.NotifyIntervalHour = FirebaseUtil.I.remoteConfig.IntValue(Constant.ParameterNotifyIntervalHour);
		// Each Preference value is written only when the fetched value differs from the stored
		// one.
		if (Preference.I.AdRandomBase != adRandomBase)
        {
            Preference.I.AdRandomBase = adRandomBase;
        }
        if (Preference.I.AdDisplaySecond != adDisplaySecond)
        {
            Preference.I.AdDisplaySecond = adDisplaySecond;
        }
        if (Preference.I.PointInfo != pointInfo) 
        {
            Preference.I.PointInfo = pointInfo;
        }
		if (Preference.I.IsWriteResultLog != isWriteResultLog)
        {
            Preference.I.IsWriteResultLog = isWriteResultLog;
        }
		if (Preference.I.MyGameImageVer != remoteMgImgVer)
		{
			Preference.I.MyGameImageVer = remoteMgImgVer;
		}
		if (Preference.I.MyGameImageUrl != remoteMgImgUrl)
		{
			Preference.I.MyGameImageUrl = remoteMgImgUrl;
		}
		if (Preference.I.MyGamesLink != remoteMgLink)
		{
			Preference.I.MyGamesLink = remoteMgLink;
		}
		if (Preference.I.ServerUrl != remoteServerUrl)
		{
			Preference.I.ServerUrl = remoteServerUrl;
		}
		if (Preference.I.AdStartLevel != remoteAdStartLevel) 
		{
			Preference.I.AdStartLevel = remoteAdStartLevel;
		}
        if (OnRemoteConfigFetchFinish != null)
        {
            OnRemoteConfigFetchFinish();
        }
		// With an image version above 0, the download coroutine moves to Login itself once it
		// finishes or fails.
		if (Preference.I.MyGameImageVer > 0) {
			StartCoroutine(CoDownloadOrCacheGameImage());
		} 
		else {
			ProcessInitialize(InitState.Login);
		}
    }

	/// <summary>
	/// There are three outcomes. With no sign-in info on the first attempt, it goes to
	/// FirstTryLogin; the flag is set beforehand so this happens only once. With no sign-in info on
	/// later runs, it completes without a database read. When sign-in is possible, it goes on to
	/// ReadDatabase.
	/// </summary>
	void ProcessLogin()
	{
		//로그인 정보 없음
		if (FirebaseUtil.I.auth.state.CanSignIn() == false)
		{
			//최초 로그인 시도
			if (Preference.I.IsDoneFirstLoginTry == false) {
				Preference.I.IsDoneFirstLoginTry = true;
				ProcessInitialize (InitState.FirstTryLogin);
			} 
			else {
				if (OnUpdateSignInInfo != null) {
					OnUpdateSignInInfo ();
				}
				ProcessInitialize (InitState.Complete);
			}
		}
		else
		{
			if (OnUpdateSignInInfo != null) {
				OnUpdateSignInInfo();
			}
			ProcessInitialize(InitState.ReadDatabase);
		}
	}

	/// <summary>
	/// Sets no new state, so the loop idles until other code calls InitComplete or
	/// ProcessInitialize.
	/// </summary>
	void ProcessFirstTryLogin()
	{
		if (OnFirstLogin != null) {
			OnFirstLogin();
		}
	}

	void ProcessReadDatabase() 
	{
		if (FirebaseUtil.I.auth.IsSignIn() == false)
		{
			// On this error the state stays ReadDatabase, so initialization does not finish unless
			// other code moves it on.
			OnErrorReadDatabase();
			return;
		}
			
		var id = FirebaseUtil.I.auth.GetCurrentUser ().UserId;
		// Success completes the start-up. NotExist writes the default JSON and completes whatever
		// the write result is. Fail reports an error and leaves the state unchanged.
		FirebaseUtil.I.database.GetUserData(id, Constant.FieldMyLevel, (FirebaseUtil.DBResult result, Firebase.Database.DataSnapshot snapshot) =>
		{
			switch(result)
			{
				case FirebaseUtil.DBResult.Success:
					ProcessInitialize(InitState.Complete);
					break;
				case FirebaseUtil.DBResult.Fail:
					OnErrorReadDatabase();
					break;
                case FirebaseUtil.DBResult.NotExist:
					FirebaseUtil.I.database.SetUserData(id, FirebaseUtil.I.database.GetDefaultDBJson(), (FirebaseUtil.Result setResult) =>
					{
						ProcessInitialize(InitState.Complete);
					});
                    break;
			}

		});
	}

	/// <summary>
	/// Public entry for ending start-up from outside, for example after the first-login flow.
	/// </summary>
	public void InitComplete()
	{
		ProcessInitialize(InitState.Complete);
	}

	IEnumerator CoDownloadOrCacheGameImage()
	{
		// Wait for the Caching system to be ready
		while (Caching.ready == false)
            yield return null;

		int ver = Preference.I.MyGameImageVer;
		// The version is both appended to the URL and used as the cache version. For version 3 the
		// URL is the base URL plus "3", and any different version misses the cache.
		string url = Preference.I.MyGameImageUrl+ver.ToString();
		using (var www = WWW.LoadFromCacheOrDownload (url, ver))
		{
			yield return www;

			// Without the image the start-up goes on to Login, as with no image version.
			if (www.error != null)
			{
				Debug.Log("WWW download had an error:" + www.error);
				ProcessInitialize(InitState.Login);
				yield break;
			}
			
			AssetBundle bundle = www.assetBundle;

			// For version 3 this loads "MyGame3.prefab" from the bundle.
			var request = bundle.LoadAssetAsync(string.Format ("MyGame{0}.prefab", ver), typeof(GameObject));
			yield return request;

			GameObject obj = Instantiate(request.asset as GameObject);

			Image img = obj.GetComponent<Image> ();
			// The sprite is kept on remoteConfig, and the temporary instance is destroyed.
			FirebaseUtil.I.remoteConfig.MyGameImage = img.sprite;
			Destroy(obj);
				
			// Unload(false) frees the bundle but keeps loaded assets, so the stored sprite stays
			// usable.
			bundle.Unload(false);
		}

		ProcessInitialize(InitState.Login);
	}

    void OnReadDatabaseFinish()
    {
        ProcessInitialize(InitState.Complete);
    }

	/// <summary>
	/// The callback runs before the flag is set, and the loop exits on its next check.
	/// </summary>
	void ProcessInitComplete()
	{
        if (OnInitializeComplete != null)
        {
            OnInitializeComplete();
        }
		isFinishInitialize = true;
	}


	/// <summary>
	/// Registered with FirebaseUtil.Init together with OnActionReceiveDynamicLink; neither acts on
	/// what it receives.
	/// </summary>
	public void OnActionReceiveInvite(FirebaseUtil.Result result, string invitationId, string deepLinkUri)
	{
	}

	public void OnActionReceiveDynamicLink (object sender, ReceivedDynamicLinkEventArgs args)
	{
	}
}
