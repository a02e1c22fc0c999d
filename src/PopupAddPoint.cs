/*
 * Holds the add-points popup's text fields. LevelController.InitPoint writes the reward and invite
 * amounts into Point and PointInvite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAddPoint : MonoBehaviour
{

    public Text Point;
    public Text PointInvite;
    public GameObject Test;
    public InputField ChangePoint;
    void Start()
    {
    }
}
