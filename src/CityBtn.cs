/*
 * A city button that shows the city's localized name, a progress bar scaled to the number of
 * completed levels, and enabled or disabled text colors. A click passes CityIndex to OnCityClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityBtn : MonoBehaviour
{
    public Text Title;
    public Image ProgressBar;
    public Image ProgressBarBackground;
    public int CityIndex;
    public delegate void CityClick(int cityIndex);
    public CityClick OnCityClick;
    
    private const float PROGRESS_BAR_MARGIN = 20;
    private float ProgressMax;
    private Color EnableTextColor = new Color(22.0f / 255.0f, 7.0f / 255.0f, 7.0f / 255.0f);
    private Color DisableTextColor = new Color(138.0f / 255.0f, 136.0f / 255.0f, 136.0f / 255.0f);

    void Start()
    {
    }

    public void SetCityIndex(int index)
    {
        RectTransform rtProgressBar = ProgressBar.GetComponent<RectTransform>();
        // The bar's first width is kept as the full width, so later calls scale from it rather
        // than from a bar that is already shortened. Example: a full width of 300 with half of the
        // city's levels complete gives 150.
        if (ProgressMax == 0)
            ProgressMax = rtProgressBar.sizeDelta.x;

        CityIndex = index;
        City city = LevelUtil.I.MyDatabase.Cities[index];
        Title.text = Lang.I.GetText(city.cityName);
        Vector2 size = rtProgressBar.sizeDelta;
        size.x = ProgressMax * city.completeLevel / MyDatabase.LEVEL_PER_CITY;
        rtProgressBar.sizeDelta = size;
    }

    public void SetInteractable(bool isEnable)
    {
        GetComponent<Button>().interactable = isEnable;
        // Enabled text is near black and disabled text is gray.
        if (isEnable)
            Title.color = EnableTextColor;
        else
            Title.color = DisableTextColor;
    }

    public void OnUIClick()
    {
        if (OnCityClick != null)
            OnCityClick(CityIndex);
    }
}
