/*
 * Holds the run settings read from the UI sliders and the path field, together with the running
 * flag and the cube side set by LevelGenerator. UpdateParameters runs at Start and again on each
 * SetStart(true). A slider moved between runs therefore takes effect at the next start, and a
 * slider moved during a run does not.
 */
using UnityEngine;
using UnityEngine.UI;

public class Parameters : MonoBehaviour
{
    public SliderValue maxRelativeAngleSlider, maxTwistAngleAngleSlider, maxPosMarginSlider, deltaTimeSlider;

    public SliderValue temperatureSlider;
    public SliderValue concentrationSlider;
    public SliderValue volumeRealSlider;
    public SliderValue durationSlider;

    public InputField outputPathField;

    public float temperature;
    public float concentration;
    public float volumeReal;
    public float maxRelativeAngle;
    public float maxTwistAngle;
    public float maxPosMargin;
    public float deltaTime;
    public float duration;
    public string outputPath;
    /// <summary>
    /// Not read from the UI; LevelGenerator.Generate sets it.
    /// </summary>
    public float sideVolume;

    private bool start;

    // Reads data from sliders when the simulation just started
    public void Start()
    {
        UpdateParameters();
    }

    // "Start" is an internal boolean value 
    #region GetterAndSetter

    public bool GetStart()
    {
        return start;
    }

    public void SetStart(bool value)
    {
        start = value;
        // Only starting rereads the UI; stopping keeps the last run's values.
        if (start)
        {
            UpdateParameters();
        }
    }

    #endregion

    // Reads data from sliders and selectors and applying it to the simulation
    void UpdateParameters()
    {
        // Each SliderValue is searched for a direct child named "Slider"; if there is none, the
        // field keeps its previous value.
        foreach (Transform child in volumeRealSlider.transform)
        {
            if (child.name == "Slider")
            {
                volumeReal = child.GetComponent<Slider>().value;
            }
        }
        foreach (Transform child in concentrationSlider.transform)
        {
            if (child.name == "Slider")
            {
                // Slider values are scaled by 10, so 0.5 gives 5.
                concentration = child.GetComponent<Slider>().value*10;
            }
        }
        foreach (Transform child in temperatureSlider.transform)
        {
            if (child.name == "Slider")
            {
                // Celsius to kelvin, for example 25 gives 298.15.
                temperature = child.GetComponent<Slider>().value + 273.15f;
            }
        }
        foreach (Transform child in maxRelativeAngleSlider.transform)
        {
            if (child.name == "Slider")
            {
                maxRelativeAngle = child.GetComponent<Slider>().value;
            }
        }
        foreach (Transform child in maxTwistAngleAngleSlider.transform)
        {
            if (child.name == "Slider")
            {
                maxTwistAngle = child.GetComponent<Slider>().value;
            }
        }
        foreach (Transform child in maxPosMarginSlider.transform)
        {
            if (child.name == "Slider")
            {
                maxPosMargin = child.GetComponent<Slider>().value;
            }
        }
        foreach (Transform child in deltaTimeSlider.transform)
        {
            if (child.name == "Slider")
            {
                deltaTime = child.GetComponent<Slider>().value;
            }
        }
        foreach (Transform child in durationSlider.transform)
        {
            if (child.name == "Slider")
            {
                // Slider values are scaled by a million, so 2 gives 2,000,000, which Output
                // compares against its count of fixed steps.
                duration = child.GetComponent<Slider>().value * 1e+6f;
            }
        }
        // Copied as typed; Output treats an empty path as the working directory.
        outputPath = outputPathField.text;
    }
}
