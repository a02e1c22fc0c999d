/*
 * Shows the player's point total with thousands separators and plays a "PointChange" animation for
 * gains and losses. IncPoint and DecPoint change only the private count and the +/− label. The
 * main text is redrawn by SetPoint or OnChangePoint.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointBar : MonoBehaviour
{
    private int     Point;
    public Text     PointText;
    public Text     AddPointText;

    public void SetPoint(int point)
    {
        Point   = point;
        // Zero is handled separately because "#,###" would print nothing.
        if (point == 0)
            PointText.text  = "0";
        else
            PointText.text  = Point.ToString("#,###");
    }

    public void OnChangePoint()
    {
        if (Point == 0)
            PointText.text  = "0";
        else
            PointText.text  = Point.ToString("#,###");
    }

    public void IncPoint(int addPoint)
    {
        Point               += addPoint;
        AddPointText.text   = "+" + addPoint.ToString("#,###");
        // Layer −1 with normalized time 0 restarts the state from its beginning, even while it is
        // already playing.
        GetComponent<Animator>().Play("PointChange", -1, 0f);
    }

    public void DecPoint(int minusPoint)
    {
        Point               -= minusPoint;
        AddPointText.text   = "-" + minusPoint.ToString("#,###");
        GetComponent<Animator>().Play("PointChange", -1, 0f);
    }
}
