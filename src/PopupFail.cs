/*
 * Holds references to the fail popup's next and retry button objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupFail : MonoBehaviour
{
    public GameObject NextBtn = null;
    public GameObject RetryBtn = null;

}
