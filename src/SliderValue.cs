/*
 * Shows a slider's value with its unit by copying it from the child named "Slider" into the text
 * of the child named "Value".
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderValue : MonoBehaviour
{
    public string unit;
    private float textValue;

    // Simple script used to display in real-time the value of a slider
    public void Start()
    {
        foreach (Transform child in transform)
        {
            if (child.name == "Slider")
            {
                textValue = child.GetComponent<Slider>().value;
                SetTextValue(textValue);
            }
        }
    }

    public void SetTextValue(float value)
    {
        foreach (Transform child in transform)
        {
            if (child.name == "Value")
            {
                // A value of 25 with unit "K" shows "25 K".
                child.GetComponent<Text>().text = value.ToString() + " " + unit;
            }
        }
    }
}
