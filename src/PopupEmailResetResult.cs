/*
 * Shows the password-reset confirmation by inserting the given email into the localized
 * ID_RESET_PASSWORD_RESULT format.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEmailResetResult : MonoBehaviour
{
    public Text Message;
    public void SetEmail(string email)
    {
        Message.text    = string.Format(Lang.I.GetText("ID_RESET_PASSWORD_RESULT"), email);
    }
}
