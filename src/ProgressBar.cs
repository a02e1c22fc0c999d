using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD timer bar. Fill and SecondText show the remaining time out of the range, and the medal
/// marks sit where the remaining time crosses the level's medal thresholds.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image        Fill;
    public Text         SecondText;
    public GameObject[] MedalMarks;

    private float       Range;
    private float       Remain;

    /// <summary>
    /// range is the total seconds. With isReset the bar is also filled to the new range; the
    /// caller may set the position right after.
    /// </summary>
    public void SetRange(float range, bool isReset)
    {
        Range   = range;
        if (isReset)
            SetPos(range);
    }

    /// <summary>
    /// remain is the remaining seconds.
    /// </summary>
    public void SetPos(float remain)
    {
        Remain              = remain;
        // A level without a clock has a range of 0, and its bar stays empty.
        Fill.fillAmount     = (Range > 0) ? remain / Range : 0;
        SecondText.text     = GetPos().ToString();
    }

    /// <summary>
    /// The remaining whole seconds shown, rounded up: 9.2 seconds left shows 10. Used seconds are
    /// the total minus this.
    /// </summary>
    public int GetPos()
    {
        return Mathf.CeilToInt(Remain);
    }

    /// <summary>
    /// medal holds used seconds. Mark i goes where the remaining time crosses medal[i]: with a
    /// range of 60 and medal 15 it sits at three quarters of the bar's width.
    /// </summary>
    public void SetMedalPos(int[] medal)
    {
        float width     = Fill.GetComponent<RectTransform>().rect.width;
        for (int i = 0; i < MedalMarks.Length; ++i)
        {
            RectTransform rt    = MedalMarks[i].GetComponent<RectTransform>();
            Vector2 pos         = rt.anchoredPosition;
            pos.x               = (Range > 0) ? width * (Range - medal[i]) / Range : 0;
            rt.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// index is 0-based: 0 is the Gold mark, 1 the Silver mark.
    /// </summary>
    public void SetActiveMedal(bool isActive, int index)
    {
        MedalMarks[index].SetActive(isActive);
    }
}
