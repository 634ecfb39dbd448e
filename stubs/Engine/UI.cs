// Stand-in for Unity's engine (not the real UnityEngine): UI widgets keep their values and fire their events; nothing is drawn and there is no pointer input.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// The root of a UI; switching it off hides its widgets (the host's display reads this).
    /// </summary>
    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// The UI placement of an object, kept beside its Transform. Layout groups set it.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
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

    /// <summary>
    /// Base of the widgets a user can operate. The host checks interactable before it acts.
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// The value stays within minValue..maxValue (whole when wholeNumbers); onValueChanged fires
    /// only when the value really changes, also when a new bound moves it.
    /// </summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();

        private float minimum = 0f;
        private float maximum = 1f;
        private bool whole;
        private float current;

        public float minValue
        {
            get { return minimum; }
            set { minimum = value; Set(current); }
        }

        public float maxValue
        {
            get { return maximum; }
            set { maximum = value; Set(current); }
        }

        public bool wholeNumbers
        {
            get { return whole; }
            set { whole = value; Set(current); }
        }

        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float next = Mathf.Clamp(input, minimum, maximum);
            if (whole)
            {
                next = Mathf.Round(next);
            }
            if (next == current)
            {
                return;
            }
            current = next;
            onValueChanged.Invoke(current);
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    /// <summary>
    /// The value is an index into options, kept within the list (0 when it is empty);
    /// onValueChanged fires only when the index changes.
    /// </summary>
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        private int current;

        public int value
        {
            get { return current; }
            set
            {
                int next = Mathf.Clamp(value, 0, Mathf.Max(0, options.Count - 1));
                if (next == current)
                {
                    return;
                }
                current = next;
                onValueChanged.Invoke(current);
            }
        }
    }

    /// <summary>
    /// Places the children of its object. The host's frame loop calls, for each active layout group,
    /// CalculateLayoutInputHorizontal, CalculateLayoutInputVertical, SetLayoutHorizontal, SetLayoutVertical.
    /// </summary>
    public abstract class LayoutGroup : MonoBehaviour
    {
        protected List<RectTransform> rectChildren = new List<RectTransform>();

        /// <summary>
        /// Rebuilds rectChildren: the active children, in order, that carry a RectTransform.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (!child.activeInHierarchy)
                {
                    continue;
                }
                RectTransform rect = child.GetComponent<RectTransform>();
                if (rect != null)
                {
                    rectChildren.Add(rect);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        /// <summary>
        /// Sets the child's position and size along one axis (0 = x, 1 = y).
        /// </summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            Vector2 position = rect.anchoredPosition;
            Vector2 extent = rect.sizeDelta;
            if (axis == 0)
            {
                position.x = pos;
                extent.x = size;
            }
            else
            {
                position.y = pos;
                extent.y = size;
            }
            rect.anchoredPosition = position;
            rect.sizeDelta = extent;
        }
    }
}
