using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The spot-light page of the object settings panel: the point-light page's range and brightness sliders
/// plus the cone angle (0 to 180), shown from the selected light and applied to it as it moves.
/// </summary>
public class SpotLightInfo : PointLightInfo
{
    public Slider sliderSpotAngle;
    public Text txtSpotAngle;

    protected override void Awake()
    {
        base.Awake();
        sliderSpotAngle.minValue = 0;
        sliderSpotAngle.maxValue = 180;
        sliderSpotAngle.onValueChanged.AddListener((value) =>
        {
            if (currLight != null)
            {
                currLight.spotAngle = value;
            }
            txtSpotAngle.text = value.ToString("0");
        });
    }

    public override void SetCurrSelectedObj(GameObject selectedObj)
    {
        base.SetCurrSelectedObj(selectedObj);
        if (currLight == null)
        {
            return;
        }
        sliderSpotAngle.SetValueWithoutNotify(currLight.spotAngle);
        txtSpotAngle.text = currLight.spotAngle.ToString("0");
    }
}
