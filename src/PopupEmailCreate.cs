/*
 * Account-creation popup with name, email and password fields. ClearInput empties all three, and
 * EnableObjects is inherited.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEmailCreate : PopupAsyncAction
{
    public InputField Name;
    public InputField Email;
    public InputField Passwd;

    public void ClearInput()
    {
        Name.text   = string.Empty;
        Email.text  = string.Empty;
        Passwd.text = string.Empty;
    }
}
