/*
 * Slider range and start value recorded by CheatUI.AddSlider; mySlider stays null until the panel
 * builds the slider.
 */
using UnityEngine.UI;

public class SliderData
{

    public Slider mySlider;
    public float Min;
    public float Max = 100;
    public float CurrentValue = 50;

    public SliderData(float min, float max, float currentValue)
    {
        Min = min;
        Max = max;
        CurrentValue = currentValue;
    }
}
