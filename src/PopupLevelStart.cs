using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup shown before a level: its number, what it asks, its time limit and the medal already won.
/// </summary>
public class PopupLevelStart : MonoBehaviour
{
    public Text         LevelNo;
    public Text         Mission;
    public Text         TimeLimit;
    /// <summary>
    /// Gold, Silver, Bronze: index (int)MedalType - 1.
    /// </summary>
    public GameObject[] Medals;

    public void Init(int levelNo, Level.LevelGameType gameType, int restrictCnt, Level.MedalType medal)
    {
        LevelNo.text    = string.Format(Lang.I.GetText("ID_LEVEL_NO"), levelNo);

        if (gameType == Level.LevelGameType.Complete)
            Mission.text    = Lang.I.GetText("ID_MISSION_COMPLETE");
        else
            Mission.text    = Lang.I.GetText("ID_MISSION_CONNECT");

        if (restrictCnt > 0)
            TimeLimit.text  = string.Format(Lang.I.GetText("ID_TIME_LIMIT"), restrictCnt);
        else
            TimeLimit.text  = Lang.I.GetText("ID_NO_TIME_LIMIT");

        // NotAlloc shows no medal; past Silver (Bronze, Light) shows the bronze mark, as CellImage does.
        int shown = Mathf.Min((int)medal, Medals.Length) - 1;
        for (int i = 0; i < Medals.Length; ++i)
        {
            Medals[i].SetActive(shown == i);
        }
    }
}
