// A stand-in for the Unity engine's UI, not the engine: the values that the scripts read and write.
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class InputField : MonoBehaviour
    {
        public string text;
    }

    public class Slider : MonoBehaviour
    {
        float current;

        // The slider's event: called with the new value each time the value is set.
        public event Action<float> onValueChanged;

        public float value
        {
            get { return current; }
            set
            {
                current = value;
                onValueChanged?.Invoke(value);
            }
        }
    }
}
