/*
 * Confirmation popup for logging out or deleting the account. SetMessage stores the text and the
 * mode, and OnUIConfirm passes that mode to the assigned OnConfirm delegate, doing nothing if none
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupConfirm : PopupAsyncAction
{
    public enum ConfirmMode
    {
        Logout,
        DeleteAccount,
    }

    public delegate void Confirm(ConfirmMode mode);
    public Text         Message;
    public ConfirmMode  Mode;
    public Confirm      OnConfirm;

    public void SetMessage(string message, ConfirmMode mode)
    {
        Message.text= message;
        Mode        = mode;
    }

    public void OnUIConfirm()
    {
        if (OnConfirm != null)
            OnConfirm(Mode);
    }
}
