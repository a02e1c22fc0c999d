/*
 * Only stores inspector-set pop-up prefabs, animation curves, audio clips and slide timings in
 * seconds for other components to read.
 */
using UnityEngine;

public class PopupManagerInfo : MonoBehaviour {
    public GameObject PopupMessagePrefab;
    public GameObject PopupMessageAutoHidePrefab;

    public AnimationCurve
        PopupShowAniCurve,
        PopupHideAniCurve,
        PopupDropAniCurve,
        PopupSlideAniCurve;

    public AudioClip
        AudioPopupShow,
        AudioPopupHide,
        AudioPopupSlide,
        AudioPopupWarning;

    public float
        PopupSlideShowSec = 0.5f,
        PopupSlideHideSec = 0.5f,
        PopupSlideAutoWaitSec = 1.2f;
}
