using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sign-in provider choice. IsFirstTryLogin is true while it is the prompt of the first launch,
/// whose closing lets the initialization finish.
/// </summary>
public class PopupLogin : PopupAsyncAction
{
    public bool IsFirstTryLogin;
}
