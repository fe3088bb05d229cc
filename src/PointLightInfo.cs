using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The point-light page of the object settings panel: sliders for the selected light's range and
/// brightness (0 to 8). The sliders show the light's values when it is selected and change the light
/// as they move.
/// </summary>
public class PointLightInfo : MonoBehaviour
{
    public Slider sliderRange;
    public Slider sliderIntensity;
    public Text txtRange;
    public Text txtIntensity;

    [System.NonSerialized]
    public GameObject currSelectedObj;

    protected Light currLight;

    protected virtual void Awake()
    {
        sliderRange.minValue = 0;
        sliderRange.maxValue = 100;
        sliderIntensity.minValue = 0;
        sliderIntensity.maxValue = 8;
        sliderRange.onValueChanged.AddListener((value) =>
        {
            if (currLight != null)
            {
                currLight.range = value;
            }
            txtRange.text = value.ToString("0.0");
        });
        sliderIntensity.onValueChanged.AddListener((value) =>
        {
            if (currLight != null)
            {
                currLight.intensity = value;
            }
            txtIntensity.text = value.ToString("0.0");
        });
    }

    public virtual void SetCurrSelectedObj(GameObject selectedObj)
    {
        currSelectedObj = selectedObj;
        currLight = null;
        if (selectedObj != null)
        {
            ObjectCtrl objectCtrl = selectedObj.GetComponent<ObjectCtrl>();
            currLight = objectCtrl != null && objectCtrl.spaceLight != null ? objectCtrl.spaceLight : selectedObj.GetComponentInChildren<Light>();
        }
        if (currLight == null)
        {
            return;
        }
        sliderRange.SetValueWithoutNotify(currLight.range);
        sliderIntensity.SetValueWithoutNotify(currLight.intensity);
        txtRange.text = currLight.range.ToString("0.0");
        txtIntensity.text = currLight.intensity.ToString("0.0");
    }
}
