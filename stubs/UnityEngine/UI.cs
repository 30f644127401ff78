// A stand-in for Unity's engine, not the engine: the UI components, with just the members the
// game's scripts call.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    /// <summary>value stays within 0..maxValue; a change fires onValueChanged.</summary>
    public class Slider : MonoBehaviour
    {
        private float max = 1, current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float maxValue { get { return max; } set { max = value; this.value = current; } }

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, 0, max);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
