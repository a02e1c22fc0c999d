/*
 * Shows a finished cell in a UI Image. It picks the sprite set for the given medal, then indexes
 * it by the cell's SubType and Rotate. Any medal other than Gold or Silver uses the bronze set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellImage : MonoBehaviour {
    [System.Serializable]
    public struct SpriteArray
    {
        public Sprite[] Sprites;
    }
    public SpriteArray[] Sprites;
    public SpriteArray[] SpritesSilver;
    public SpriteArray[] SpritesBronze;

    public void SetCellInfo(Level.CellInfo info, Level.MedalType medal)
    {
        if (medal == Level.MedalType.Gold)
            GetComponent<Image>().sprite = Sprites[info.SubType].Sprites[info.Rotate];
        else if (medal == Level.MedalType.Silver)
            GetComponent<Image>().sprite = SpritesSilver[info.SubType].Sprites[info.Rotate];
        else
            GetComponent<Image>().sprite = SpritesBronze[info.SubType].Sprites[info.Rotate];
    }
}
