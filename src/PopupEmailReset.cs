/*
 * Password-reset popup holding the email field, with control toggling inherited from
 * PopupAsyncAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupEmailReset : PopupAsyncAction
{
    public InputField Email;
}
