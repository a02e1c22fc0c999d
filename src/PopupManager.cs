using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour {
    public GameObject Canvas, PopupParent, PopupedParent, PopupMessage, PopupConfirm, Mask;
    public AudioSource AudioSource;
    public AnimationCurve ShowSizeCurve, HideSizeCurve;
    public AudioClip AudioPopupShow, AudioPopupHide;
    public GameObject SandClock;
    public GameObject WaitPopup;

    [HideInInspector]
    public bool IsCancelPopup = false;

    [HideInInspector]
    public PopupMessage popupMessage;
    [HideInInspector]
    public PopupConfirm popupConfirm;

    /// <summary>
    /// Stack order, with the last element being the top pop-up shown under PopupedParent.
    /// </summary>
    List<GameObject> PopupList = new List<GameObject>();
    public static PopupManager I;
    int _popupCnt;

    public static void Init(PopupManager popupManager) {
        I = popupManager;
        I.Init();
    }

    public void Init() {
        popupMessage = PopupMessage.GetComponent<PopupMessage>();
        popupConfirm = PopupConfirm.GetComponent<PopupConfirm>();
    }

    public void SetUI(GameObject canvas, GameObject popup, GameObject popuped, GameObject mask, AudioSource audioSource) {
        Canvas = canvas;
        PopupParent = popup;
        PopupedParent = popuped;
        Mask = mask;
        AudioSource = audioSource;
    }

    public bool IsPopup {
        get {
            return _popupCnt > 0;
        }
    }

    /// <summary>
    /// Only the changes to 0 and 1 touch Mask, so going from 2 to 3 leaves it alone. Every count
    /// change must go through this setter to keep Mask in step with the list.
    /// </summary>
    int PopupCnt {
        get {
            return _popupCnt;
        }
        set {
            _popupCnt = value;
            if (_popupCnt == 0) {
                Mask.SetActive(false);
            } else if (_popupCnt == 1) {
                Mask.SetActive(true);
            }
        }
    }

    void Start() {
    }

    void OnEnable() {
    }

    int IndexOfPopup(GameObject popup) {
        for (int i = 0; i < PopupList.Count; i++) {
            if (PopupList[i] == popup) {
                return i;
            }
        }
        return -1;
    }

    string T(string text) {
        return Lang.I.GetText(text, Lang.Language.System);
    }

    /// <summary>
    /// Pushes the pop-up on top and moves the earlier ones back under PopupParent, then plays the
    /// scale-in. A pop-up that is already open moves to the top, so it is listed once. The callback
    /// runs when the animation ends.
    /// </summary>
    public void ShowPopup(GameObject popup, PopupFinish callback = null) {
        AudioSource.PlayOneShot(AudioPopupShow);

        PopupList.Remove(popup);
        PopupList.Add(popup);
        PopupCnt = PopupList.Count;

        for (int i = 0; i < PopupList.Count - 1; i++) {
            PopupList[i].transform.SetParent(PopupParent.transform, false);
        }

        popup.transform.SetParent(PopupedParent.transform, false);

        StartCoroutine(CoShowPopupInternal(popup, callback));
    }

    /// <summary>
    /// Unlike ShowPopup, this does not remove an earlier entry first, so a pop-up already listed
    /// would appear twice. It yields until the scale-in and its callback finish.
    /// </summary>
    public IEnumerator CoShowPopup(GameObject popup, PopupFinish callback = null) {
        AudioSource.PlayOneShot(AudioPopupShow);

        PopupList.Add(popup);
        PopupCnt = PopupList.Count;

        for (int i = 0; i < PopupList.Count - 1; i++) {
            PopupList[i].transform.SetParent(PopupParent.transform, false);
        }

        popup.transform.SetParent(PopupedParent.transform, false);

        yield return StartCoroutine(CoShowPopupInternal(popup, callback));
    }

    /// <summary>
    /// The wait is split into ten equal parts, and IsCancelPopup is checked before each one. For
    /// example, showSec 2 gives ten 0.2 s waits, and a cancel during the third wait ends the wait
    /// once that part finishes. The flag is reset on entry, so an earlier cancel has no effect.
    /// </summary>
    public IEnumerator CoShowAndHidePopup(GameObject popup, PopupFinish callbackShow = null, float showSec = 0, PopupFinish callbackHide = null) {
        IsCancelPopup = false;

        yield return StartCoroutine(CoShowPopup(popup, callbackShow));

        int count = 10;
        float waitSec = showSec / count;
        for (int i = 0; i < count; i++) {
            if (IsCancelPopup) {
                break;
            }
            yield return new WaitForSeconds(waitSec);
        }

        yield return StartCoroutine(CoHidePopup(popup, callbackHide));
    }

    public void CancelPopup() {
        IsCancelPopup = true;
    }

    /// <summary>
    /// Scales x and y from ShowSizeCurve while z stays 1. Clamping t to exactly ani ends the loop
    /// on the frame that evaluates the curve at 1.
    /// </summary>
    IEnumerator CoShowPopupInternal(GameObject popup, PopupFinish callback = null) {
        float t = 0.0f, ani = 0.1f;
        popup.SetActive(true);

        Vector3 scaleV = new Vector3(0, 0, 1);
        do {
            t += Time.deltaTime;
            if (t > ani) {
                t = ani;
            }

            float rate = t / ani;
            float scale = ShowSizeCurve.Evaluate(rate);

            scaleV.x = scale;
            scaleV.y = scale;
            popup.transform.localScale = scaleV;

            yield return null;
        } while (t != ani);

        if (callback != null) {
            callback.Invoke();
        }
    }

    public void HidePopup(GameObject popup) {
        HidePopup(popup, null);
    }

    /// <summary>
    /// The list changes only in the completion callback, so the pop-up stays counted until its
    /// animation ends. If it has already left the list by then, nothing else happens and callback
    /// is not invoked.
    /// </summary>
    public void HidePopup(GameObject popup, PopupFinish callback) {
        AudioSource.PlayOneShot(AudioPopupHide);

        StartCoroutine(CoHidePopupInternal(popup, () => {
            int index = IndexOfPopup(popup);
            if (index < 0) {
                return;
            }

            PopupList.RemoveAt(index);
            popup.SetActive(false);
            popup.transform.SetParent(PopupParent.transform, false);

            PopupCnt = PopupList.Count;
            if (PopupCnt > 0) {
                PopupList[PopupCnt - 1].transform.SetParent(PopupedParent.transform, false);
            }

            if (callback != null) {
                callback.Invoke();
            }
        }));
    }

    /// <summary>
    /// The hide sound plays only when at most one pop-up is listed. The callback runs after the
    /// animation but before removal, and unlike HidePopup, the pop-up is not moved back under
    /// PopupParent.
    /// </summary>
    public IEnumerator CoHidePopup(GameObject popup, PopupFinish callback = null) {
        if (PopupList.Count <= 1) {
            AudioSource.PlayOneShot(AudioPopupHide);
        }

        yield return StartCoroutine(CoHidePopupInternal(popup, callback));

        int index = IndexOfPopup(popup);
        if (index < 0) {
            yield break;
        }

        PopupList.RemoveAt(index);
        popup.SetActive(false);

        PopupCnt = PopupList.Count;
        if (PopupCnt > 0) {
            PopupList[PopupCnt - 1].transform.SetParent(PopupedParent.transform, false);
        }
    }

    IEnumerator CoHidePopupInternal(GameObject popup, PopupFinish callback = null) {
        float t = 0.0f, ani = 0.1f;

        Vector3 scaleV = new Vector3(1, 1, 1);

        // Mask is turned off here only when the list is already empty; otherwise the PopupCnt
        // setter does it after removal.
        if (PopupList.Count == 0) {
            Mask.SetActive(false);
        }

        do {
            t += Time.deltaTime;
            if (t > ani) {
                t = ani;
            }

            float rate = t / ani;
            float scale = HideSizeCurve.Evaluate(rate);

            scaleV.x = scale;
            scaleV.y = scale;
            popup.transform.localScale = scaleV;

            yield return null;
        } while (t != ani);

        popup.SetActive(false);

        if (callback != null) {
            callback.Invoke();
        }
    }

    /// <summary>
    /// Since HidePopup removes the entry only after animating, a second immediate call targets the
    /// same pop-up, and its completion then finds no entry and stops.
    /// </summary>
    public bool CloseTopPopup() {
        if (PopupList.Count > 0) {
            HidePopup(PopupList[PopupList.Count - 1]);
            return true;
        }
        return false;
    }

    public GameObject PeekPopup() {
        if (PopupList.Count > 0) {
            return PopupList[PopupList.Count - 1];
        }
        return null;
    }

    public delegate void PopupFinish();

    /// <summary>
    /// action runs right after the show starts, not when the pop-up closes.
    /// </summary>
    public void ShowMessage(string s, Action action = null) {
        popupMessage.SetMessage(T(s));
        ShowPopup(PopupMessage, null);

        if (action != null) {
            action();
        }
    }

    public void Confirm(string message, PopupConfirm.ConfirmMode mode) {
        popupConfirm.SetMessage(T(message), mode);
        ShowPopup(PopupConfirm);
    }

    public void ShowSandClock(bool isShow) {
        SandClock.SetActive(isShow);
    }

    public void ShowProgressBar(bool isShow) {
        WaitPopup.SetActive(isShow);
    }

    /// <summary>
    /// A stored version outside the link list opens an empty URL string.
    /// </summary>
    public void OnGoMyGame() {
        Application.OpenURL(Preference.I.MyGameLinkConfig.GetLink(Preference.I.MyGameImageVer));
    }
}
