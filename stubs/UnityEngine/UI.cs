// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): texts, images, buttons
// and sliders that keep their state for the text screen and the typed commands.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(c => c());

        /// <summary>For Instantiate: a call on an object that was copied goes to its copy.</summary>
        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction c in calls)
                copy.AddListener(c.Target is Object o && map.TryGetValue(o, out Object to)
                    ? (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), to, c.Method) : c);
            return copy;
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => calls.ToList().ForEach(c => c(arg0));
    }
}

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

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>The first Text on the button or below it.</summary>
        public Text label => GetComponentInChildren<Text>();
    }

    /// <summary>Setting value, from code or by a drag, clamps it and calls onValueChanged when it changes.</summary>
    public class Slider : MonoBehaviour
    {
        public float minValue, maxValue = 1;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get => current;
            set
            {
                float v = System.Math.Clamp(wholeNumbers ? System.MathF.Round(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
