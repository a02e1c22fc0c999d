using UnityEngine;
using System;

public class Preference: ScriptableObject {
    /// <summary>
    /// DontSave keeps the instance out of saved scenes and stops it from being unloaded as an
    /// unused asset.
    /// </summary>
    void Awake() {
        this.hideFlags = HideFlags.DontSave;
    }

    private static volatile Preference _Instance;
    private static object syncRoot = new System.Object();

    /// <summary>
    /// With double-checked locking, only the first caller that finds no instance creates it. The
    /// keys are assigned before Load so reads use them.
    /// </summary>
    public static Preference I {
        get {
            if (_Instance == null) {
                lock (syncRoot) {
                    if (_Instance == null)
                    {
                        EncryptedPlayerPrefs.keys = new string[] { "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4", "KEY_PLACEHOLDER_5" };

                        _Instance = ScriptableObject.CreateInstance<Preference>();
                        _Instance.Load();
                    }
                }
            }
            return _Instance;
        }
    }

    AudioSource AudioMusic, AudioSound, AudioEffect;
    bool _isSoundOn = true, _isMusicOn = true;

    /// <summary>
    /// One flag mutes both the sound and the effect sources.
    /// </summary>
    public bool IsSoundOn {
        get {
            return _isSoundOn;
        }
        set {
            if (_isSoundOn == value) {
                return;
            }

            _isSoundOn = value;

            EncryptedPlayerPrefs.SetBool("IsSoundOn", _isSoundOn);

            AudioSound.mute = AudioEffect.mute = !_isSoundOn;
        }
    }

    public bool IsMusicOn {
        get {
            return _isMusicOn;
        }

        set {
            if (_isMusicOn == value) {
                return;
            }

            _isMusicOn = value;

            EncryptedPlayerPrefs.SetBool("IsMusicOn", _isMusicOn);

            AudioMusic.mute = !_isMusicOn;
        }
    }

    public int _adRandomBase = 3;
    public int AdRandomBase {
        get {
            return _adRandomBase;
        }
        set {
            if (_adRandomBase == value) {
                return;
            }

            _adRandomBase = value;

            EncryptedPlayerPrefs.SetInt("AdRandomBase", _adRandomBase);
        }
    }

    public float _adDisplaySecond = 1.3f;
    public float AdDisplaySecond {
        get {
            return _adDisplaySecond;
        }
        set {
            if (_adDisplaySecond == value) {
                return;
            }

            _adDisplaySecond = value;

            EncryptedPlayerPrefs.SetFloat("AdDisplaySecond", _adDisplaySecond);
        }
    }

    public bool _isWriteResultLog = true;
    public bool IsWriteResultLog {
        get {
            return _isWriteResultLog;
        }
        set {
            if (_isWriteResultLog == value) {
                return;
            }

            _isWriteResultLog = value;

            EncryptedPlayerPrefs.SetBool("IsWriteResultLog", _isWriteResultLog);
        }
    }

    /// <summary>
    /// The raw string is saved before parsing, so a malformed value is stored even though
    /// PointConfig.Load throws on it.
    /// </summary>
    public string _pointInfo = string.Empty;
    public string PointInfo {
        get {
            return _pointInfo;
        }
        set {
            if (_pointInfo == value) {
                return;
            }

            _pointInfo = value;

            EncryptedPlayerPrefs.SetString("PointInfo", _pointInfo);

            PointConfig.Load(_pointInfo);
        }
    }

    /// <summary>
    /// Follows the same save-then-parse order as PointInfo, here with InviteConfig.
    /// </summary>
    public string _inviteInfo = string.Empty;
    public string InviteInfo {
        get {
            return _inviteInfo;
        }
        set {
            if (_inviteInfo == value) {
                return;
            }

            _inviteInfo = value;

            EncryptedPlayerPrefs.SetString("InviteInfo", _inviteInfo);

            InviteConfig.Load(_inviteInfo);
        }
    }

    public PointConfig PointConfig = new PointConfig();
    public InviteConfig InviteConfig = new InviteConfig();

    public int _myGameImageVer = 0;

    public int MyGameImageVer {
        get {
            return _myGameImageVer;
        }
        set {
            if (_myGameImageVer == value) {
                return;
            }

            _myGameImageVer = value;

            EncryptedPlayerPrefs.SetInt("MyGameImageVer", _myGameImageVer);
        }
    }

    string _myGameImageUrl = string.Empty;
    public string MyGameImageUrl {
        get {
            return _myGameImageUrl;
        }
        set {
            if (_myGameImageUrl == value) {
                return;
            }

            _myGameImageUrl = value;

            EncryptedPlayerPrefs.SetString("MyGameImageUrl", _myGameImageUrl);
        }
    }

    string _serverUrl = string.Empty;
    public string ServerUrl {
        get {
            return _serverUrl;
        }
        set {
            if (_serverUrl == value) {
                return;
            }

            _serverUrl = value;

            EncryptedPlayerPrefs.SetString("ServerUrl", _serverUrl);
        }
    }

    string _myGamesLink = string.Empty;
    /// <summary>
    /// Parsed from MyGamesLink each time that setter gets a new value; PopupManager reads it to
    /// open a link.
    /// </summary>
    public MyGameLinkConfig MyGameLinkConfig = new MyGameLinkConfig();
    public string MyGamesLink {
        get {
            return _myGamesLink;
        }
        set {
            if (_myGamesLink == value) {
                return;
            }

            _myGamesLink = value;
            EncryptedPlayerPrefs.SetString("MyGamesLink", _myGamesLink);
            MyGameLinkConfig.Load(value);
        }
    }

    /// <summary>
    /// These are plain fields, so their values live only in memory and are never written to
    /// storage.
    /// </summary>
    public int AdStartLevel = 10;

    public int NotifyHour;

    public int NotifyMinute;

    public int NotifyIntervalHour;

    public bool _IsDoneFirstLoginTry;
    /// <summary>
    /// Unlike most setters, this one and AuthCode write to storage on every assignment, even when
    /// the value is unchanged.
    /// </summary>
    public bool IsDoneFirstLoginTry {
        get {
            return _IsDoneFirstLoginTry;
        }
        set {
            _IsDoneFirstLoginTry = value;
            EncryptedPlayerPrefs.SetBool("IsDoneFirstLoginTry", _IsDoneFirstLoginTry);
        }
    }

    public string _authCode = string.Empty;
    public string AuthCode {
        get {
            return _authCode;
        }
        set {
            _authCode = value;
            EncryptedPlayerPrefs.SetString("AuthCode", _authCode);
        }
    }

    /// <summary>
    /// Applies the current flags to the new sources: music follows IsMusicOn, while sound and
    /// effect follow IsSoundOn.
    /// </summary>
    public void SetAudio(AudioSource music, AudioSource sound, AudioSource effect) {
        AudioMusic = music;
        AudioSound = sound;
        AudioEffect = effect;

        AudioMusic.mute = !IsMusicOn;
        AudioSound.mute = AudioEffect.mute = !IsSoundOn;
    }

    int _failLevel;
    int _failCnt;

    public int FailLevel {
        get {
            return _failLevel;
        }
        set {
            if (_failLevel == value) {
                return;
            }

            _failLevel = value;

            EncryptedPlayerPrefs.SetInt("FailLevel", _failLevel);
        }
    }

    public int FailCnt {
        get {
            return _failCnt;
        }
        set {
            if (_failCnt == value) {
                return;
            }

            _failCnt = value;

            EncryptedPlayerPrefs.SetInt("FailCnt", _failCnt);
        }
    }

    /// <summary>
    /// 실패 레벨 횟수 1 증가. 다른 레벨은 리셋
    /// </summary>
    public void IncFailLevel(int level) {
        // Failing level 5 twice gives FailLevel 5 and FailCnt 2, and then failing level 6 gives
        // FailLevel 6 and FailCnt 1. Both values go through their setters, so each change is
        // stored.
        if (FailLevel == level) {
            FailCnt++;
        } else {
            FailLevel = level;
            FailCnt = 1;
        }
    }

    int _noAdCnt;
    public int NoAdCnt {
        get {
            return _noAdCnt;
        }
        set {
            if (_noAdCnt == value) {
                return;
            }

            _noAdCnt = value;
            EncryptedPlayerPrefs.SetInt("NoAdCnt", _noAdCnt);
        }
    }

    int _lastPlayLevel;
    public int LastPlayLevel {
        get {
            return _lastPlayLevel;
        }
        set {
            if (_lastPlayLevel == value) {
                return;
            }

            _lastPlayLevel = value;
            EncryptedPlayerPrefs.SetInt("LastPlayLevel", _lastPlayLevel);
        }
    }
    
    /// <summary>
    /// 객체를 로드하는 함수.
    /// </summary>
    public void Load() {
        // Writing backing fields directly avoids re-storing each value and touching audio sources
        // that may not be set yet.
        _isMusicOn = EncryptedPlayerPrefs.GetBool("IsMusicOn", true);
        _isSoundOn = EncryptedPlayerPrefs.GetBool("IsSoundOn", true);

        _myGameImageVer = EncryptedPlayerPrefs.GetInt("MyGameImageVer", 0);
        _myGameImageUrl = EncryptedPlayerPrefs.GetString("MyGameImageUrl", string.Empty);
        
        _adRandomBase = EncryptedPlayerPrefs.GetInt("AdRandomBase", 3);
        _adDisplaySecond = EncryptedPlayerPrefs.GetFloat("AdDisplaySecond", 0.3f);

        _IsDoneFirstLoginTry = EncryptedPlayerPrefs.GetBool("IsDoneFirstLoginTry", false);
        _authCode = EncryptedPlayerPrefs.GetString("AuthCode", string.Empty);

        _failLevel = EncryptedPlayerPrefs.GetInt("FailLevel", 0);
        _failCnt = EncryptedPlayerPrefs.GetInt("FailCnt", 0);

        _noAdCnt = EncryptedPlayerPrefs.GetInt("NoAdCnt", 0);
        _serverUrl = EncryptedPlayerPrefs.GetString("ServerUrl", string.Empty);
        _lastPlayLevel = EncryptedPlayerPrefs.GetInt("LastPlayLevel", 0);
    }

}
