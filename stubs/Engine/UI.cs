// Stand-in for Unity's engine (not the real UnityEngine): UI widgets keep their values and fire their events; nothing is drawn and there is no pointer input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI;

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

// A widget a user can operate; the host checks interactable before it acts.
public class Selectable : MonoBehaviour
{
    public bool interactable = true;
}

public class Button : Selectable
{
    public UnityEvent onClick = new();
}

// value stays within minValue..maxValue; onValueChanged fires only on a change, also one by a new bound.
public class Slider : Selectable
{
    public UnityEvent<float> onValueChanged = new();
    private float minimum, maximum = 1f, current;

    public float minValue { get => minimum; set { minimum = value; Set(current); } }
    public float maxValue { get => maximum; set { maximum = value; Set(current); } }
    public float value { get => current; set => Set(value); }

    private void Set(float input)
    {
        float next = Mathf.Clamp(input, minimum, maximum);
        if (next != current)
        {
            current = next;
            onValueChanged.Invoke(current);
        }
    }
}

public class Toggle : Selectable
{
    public UnityEvent<bool> onValueChanged = new();
    private bool on;

    public bool isOn
    {
        get => on;
        set
        {
            if (value != on)
            {
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }
}

// value indexes options, kept within the list (0 if empty); onValueChanged fires only on a change.
public class Dropdown : Selectable
{
    public class OptionData
    {
        public string text;
    }

    public List<OptionData> options = new();
    public UnityEvent<int> onValueChanged = new();
    private int current;

    public int value
    {
        get => current;
        set
        {
            int next = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
            if (next != current)
            {
                current = next;
                onValueChanged.Invoke(current);
            }
        }
    }
}

// Places its object's children; each frame the host runs the four layout methods of every active group in order.
public abstract class LayoutGroup : MonoBehaviour
{
    protected List<RectTransform> rectChildren = new();

    // rectChildren: the active children, in order, that have a RectTransform.
    public virtual void CalculateLayoutInputHorizontal()
    {
        rectChildren.Clear();
        rectChildren.AddRange(transform.children.Where(c => c.gameObject.activeInHierarchy).Select(c => c.GetComponent<RectTransform>()).Where(r => r != null));
    }

    public abstract void CalculateLayoutInputVertical();
    public abstract void SetLayoutHorizontal();
    public abstract void SetLayoutVertical();

    // Sets the child's position and size along one axis (0 = x, 1 = y).
    protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
    {
        if (axis == 0)
        {
            rect.anchoredPosition.x = pos;
            rect.sizeDelta.x = size;
        }
        else
        {
            rect.anchoredPosition.y = pos;
            rect.sizeDelta.y = size;
        }
    }
}
