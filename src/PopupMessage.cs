/*
 * Shows a message popup by writing the given text into its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupMessage : MonoBehaviour
{
    public Text Message;

    public void SetMessage(string message)
    {
        Message.text    = message;
    }
}
