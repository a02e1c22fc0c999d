/*
 * Email login popup whose two fields are emptied with ClearInput or filled with SetInput. It
 * inherits control toggling from PopupAsyncAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEmailLogin : PopupAsyncAction
{
    public InputField Email;
    public InputField Passwd;

    public void ClearInput()
    {
        Email.text  = string.Empty;
        Passwd.text = string.Empty;
    }

    public void SetInput(string email, string passwd)
    {
        Email.text  = email;
        Passwd.text = passwd;
    }
}
