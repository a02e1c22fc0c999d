/*
 * Popup that shows the game time as three digit labels (minutes, tens of seconds and units of
 * seconds), enables the buy-time buttons the player can afford, and animates the time counting up.
 * Init must run first: it caches each label's RectTransform, its resting position and the gap to
 * its "next" label. IncGameSecond raises the target and starts CoIncGameSec. That coroutine steps
 * CurrentSecond toward GameSecond one second at a time and slides only the digits that change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupAddSecond : MonoBehaviour
{
    public PointBar     PointBar;
    public Text[]       AddSecondTexts;
    public Button[]     AddSecondBtns;
    public Text[]       GameTime;
    public Text[]       GameTimeAdd;
    public AnimationCurve NumberUpCurve;
    public AudioSource  Audio;
    public AudioClip    AudioDing;
    public Button       StartButton;

    /// <summary>
    /// GameSecond is the target total. CurrentSecond is the value currently on screen while
    /// counting up.
    /// </summary>
    private int         GameSecond;
    private int         CurrentSecond;
    private float       moveHeight;
    private Vector3[]   GameTimePos     = new Vector3[3];
    private Vector3[]   GameTimeAddPos  = new Vector3[3];
    private RectTransform[]   RectGameTime     = new RectTransform[3];
    private RectTransform[]   RectGameTimeAdd  = new RectTransform[3];
    private Coroutine   CountUp;


    public void Init()
    {
        for (int i = 0; i < 3; ++i)
        {
            RectGameTime[i]  = GameTime[i].GetComponent<RectTransform>();
            RectGameTimeAdd[i]  = GameTimeAdd[i].GetComponent<RectTransform>();

            GameTimePos[i]      = RectGameTime[i].anchoredPosition;
            GameTimeAddPos[i]   = RectGameTimeAdd[i].anchoredPosition;
        }
        // Example: the main label at y 0 and the next label at y −60 give 60. Sliding both up by
        // 60 puts the next digit where the current one was.
        moveHeight = GameTimePos[0].y - GameTimeAddPos[0].y;
    }

    public void DisableSecondBtn()
    {
        for (int i = 0; i < AddSecondBtns.Length; ++i)
        {
            AddSecondBtns[i].interactable  = false;
        }
    }

    public void EnableSecondBtnInPoint()
    {
        for(int i = 0; i < AddSecondBtns.Length; ++i)
        {
            // Button i is enabled only when the point total covers SecondPoints[i].point.
            // SecondPoints is indexed by button position.
            AddSecondBtns[i].interactable   = (LevelUtil.I.MyDatabase.Point >= Preference.I.PointConfig.SecondPoints[i].point);
            AddSecondTexts[i].color         = (AddSecondBtns[i].interactable)? Color.white : Color.gray;
        }
    }

    public void UpdatePoint()
    {
        PointBar.SetPoint(LevelUtil.I.MyDatabase.Point);
    }

    public void UpdateUIPointConfig()
    {
        // A count mismatch is only logged; the labels are filled up to the shorter of the two
        // counts.
        if(Preference.I.PointConfig.SecondPoints.Count != AddSecondTexts.Length)
        {
            Debug.LogErrorFormat("Second-Point Count mismatch!! PointConfig({0}), UI({1})",Preference.I.PointConfig.SecondPoints.Count, AddSecondTexts.Length);
        }

        int cnt = Mathf.Min(Preference.I.PointConfig.SecondPoints.Count, AddSecondTexts.Length);
        for (int i = 0; i < cnt; ++i)
        {
            // The format string receives the seconds first and the point cost second.
            AddSecondTexts[i].text  = string.Format(Lang.I.GetText("ID_ADD_SECOND_FORMAT"), Preference.I.PointConfig.SecondPoints[i].second, Preference.I.PointConfig.SecondPoints[i].point);
        }
    }

    public void SetGameSecond(int second)
    {
        // Setting both values to the same number leaves nothing for the coroutine to count.
        CurrentSecond   = GameSecond    = second;
        SetSecond(second, false);
    }

    public void ClearSecond()
    {
        StartButton.gameObject.SetActive(false);
        SetGameSecond(0);
    }

    void SetSecond(int second, bool isSetNext, bool[] isChanges=null)
    {
        int ss;
        int[] digits = new int[3];

        // Example: 125 splits into 2, 0 and 5. The minutes are not capped, so 600 shows "10" in
        // the first label.
        ss          = second % 60;
        digits[0]   = second / 60;        // 분
        digits[1]   = ss / 10;  // 초
        digits[2]   = ss % 10;  // 초

        for (int i = 0; i < 3; ++i)
        {
            GameTime[i].text        = digits[i].ToString();
        }

        if(isSetNext)
        {
            // Without an isChanges array, only the current digits are drawn.
            if (isChanges == null) return;
            int[] nextDigits    = new int[3];

            int next            = second + 1;
            ss                  = next % 60;
            nextDigits[0]       = next / 60;        // 분
            nextDigits[1]       = ss / 10;  // 초
            nextDigits[2]       = ss % 10;  // 초
            
            for (int i = 0; i < 3; ++i)
            {
                GameTimeAdd[i].text = nextDigits[i].ToString();
                // Marks the digits that differ from second + 1. From 125 to 126 only the units
                // change; from 59 to 60 all three digits change (0,5,9 to 1,0,0).
                isChanges[i]        = (digits[i] == nextDigits[i])? false : true;
            }

        }
    }

    public void IncGameSecond(int second)
    {
        // The start button appears whenever time is added.
        StartButton.gameObject.SetActive(true);
        GameSecond  += second;
        // One count-up at a time: a new one takes over from the current second.
        if (CountUp != null)
            StopCoroutine(CountUp);
        CountUp = StartCoroutine(CoIncGameSec());
    }

    IEnumerator CoIncGameSec()
    {
        bool[] isChange = new bool[3];
        // Each step lasts 1 / clamp(remaining steps, 5, 15) seconds: 3 steps take 0.2 s each and
        // 30 steps take about 0.067 s each. The value is computed once, when the count starts.
        float aniSec = 1f / Mathf.Min(Mathf.Max(5, GameSecond - CurrentSecond), 15);

        while (CurrentSecond < GameSecond)
        {
            SetSecond(CurrentSecond, true, isChange);
            ++CurrentSecond;
            for(int i = 0; i < 3; ++i)
            {
                // Labels are snapped back to their resting positions before each slide.
                RectGameTime[i].anchoredPosition    = GameTimePos[i];
                RectGameTimeAdd[i].anchoredPosition = GameTimeAddPos[i];
            }
            Audio.PlayOneShot(AudioDing);
            // Waits for each slide to finish before taking the next second.
            yield return StartCoroutine(CoroutinePlayer.Start(aniSec, NumberUpCurve, moveHeight, (move)=> {
                for (int i = 0; i < 3; ++i)
                {
                    if (!isChange[i]) continue;

                    Vector3 pos = GameTimePos[i];
                    pos.y += move;
                    RectGameTime[i].anchoredPosition = pos;
                    pos = GameTimeAddPos[i];
                    pos.y += move;
                    RectGameTimeAdd[i].anchoredPosition = pos;
                }
            }, null));
        }

        // Finishes on the exact target value with every label at rest.
        SetSecond(GameSecond, false);
        for(int i = 0; i < 3; ++i)
        {
            RectGameTime[i].anchoredPosition    = GameTimePos[i];
            RectGameTimeAdd[i].anchoredPosition = GameTimeAddPos[i];
        }
    }
}
