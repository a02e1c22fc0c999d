/*
 * Shows the city-complete message: SetComplete looks up the city by index in
 * LevelUtil.I.MyDatabase.Cities and inserts its localized name into the ID_COMPLETE text, read in
 * the system language.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupComplete : MonoBehaviour
{
    public Text         Message;
    public AudioSource  Audio;
    public AudioClip    Clip;

    public void Start()
    {
    }
    public void SetComplete(int index)
    {
        City city = LevelUtil.I.MyDatabase.Cities[index];

        Message.text= string.Format(Lang.I.GetText("ID_COMPLETE", Lang.Language.System), Lang.I.GetText(city.cityName));
    }
}
