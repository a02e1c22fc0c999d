using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quit popup. LinkButton, hidden until ShowLinkImage, calls PopupManager.OnGoMyGame.
/// </summary>
public class PopupQuit : MonoBehaviour
{
    public GameObject   LinkButton;
    public Image        LinkImage;

    public void ShowLinkImage(Sprite sprite)
    {
        LinkImage.sprite    = sprite;
        LinkButton.SetActive(true);
    }
}
