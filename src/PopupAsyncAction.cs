/*
 * Base popup whose EnableObjects switches every listed Button and InputField on or off together.
 * The email and confirm popups inherit it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAsyncAction : MonoBehaviour
{
    public Button[]     Buttons;
    public InputField[] InputFields;

    public void EnableObjects(bool enable)
    {
        int     cnt;
        cnt     = Buttons.Length;
        for(int i = 0; i < cnt; ++i)
        {
            Buttons[i].interactable = enable;
        }

        cnt     = InputFields.Length;
        for (int i = 0; i < cnt; ++i)
        {
            InputFields[i].interactable = enable;
        }
    }
}
