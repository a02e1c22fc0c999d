using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings popup. Sign-in, sign-out and account deletion are offered on the home scene only.
/// </summary>
public class PopupOption : MonoBehaviour
{
    public GameObject   SignInButton;
    public GameObject   SignOutButton;
    public GameObject   DeleteAccountButton;
    public GameObject   AchieveButton;
    public GameObject   LeaderBoardButton;
    public Text         UserName;
    public Text         UserEmail;

    public void SetLogin(bool isHome, SignInState.SignInType signType, string displayName, string email)
    {
        bool isSignIn   = (signType != SignInState.SignInType.SignOut && signType != SignInState.SignInType.NotAlloc);

        SignInButton.SetActive(isHome && !isSignIn);
        SignOutButton.SetActive(isHome && isSignIn);
        // Deletion goes through the e-mail provider.
        DeleteAccountButton.SetActive(isHome && signType == SignInState.SignInType.Email);

        UserName.text   = displayName;
        UserEmail.text  = email;
        UserName.gameObject.SetActive(isHome && isSignIn);
        UserEmail.gameObject.SetActive(isHome && isSignIn);

        // Their handlers use auth.googlePlay, which exists only after a Google Play sign-in.
        AchieveButton.SetActive(signType == SignInState.SignInType.GooglePlay);
        LeaderBoardButton.SetActive(signType == SignInState.SignInType.GooglePlay);
    }
}
