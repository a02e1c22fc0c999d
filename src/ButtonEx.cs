/*
 * Swaps between two images. With exactly two entries, the first shows when IsOn is true and the
 * second when it is false; otherwise setting IsOn only stores the flag.
 */
using UnityEngine;

public class ButtonEx : MonoBehaviour {
    public GameObject[] Images;

    private bool _isOn = true;
    public bool IsOn
    {
        get { return _isOn; }
        set
        {
            _isOn = value;
            if (Images.Length == 2)
            {
                Images[0].SetActive(_isOn);
                Images[1].SetActive(!_isOn);
            }
        }
    }
}
