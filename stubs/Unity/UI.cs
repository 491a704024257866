// Stand-in for the Unity UI, event system and events, TextMeshPro and LeanTween: the members the
// game's scripts call, with no layout or drawing behind them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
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

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        float _value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Raises onValueChanged when it changes.</summary>
        public float value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                // No clamping happens here, unlike Unity, whose slider keeps its value within
                // minValue and maxValue, 0 to 1 by default.
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        protected void Start() { }
    }

    /// <summary>Focused while it is the EventSystem's selected object.</summary>
    public class InputField : Selectable
    {
        public string text = "";
        public bool isFocused => EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
    }

    public class Dropdown : Selectable
    {
        public List<OptionData> options = new List<OptionData>();
        int _value;

        /// <summary>Kept within the options.</summary>
        public int value { get => _value; set => _value = Math.Clamp(value, 0, Math.Max(0, options.Count - 1)); }

        public void ClearOptions()
        {
            options.Clear();
            value = 0;
        }

        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition = 1;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    public static class LayoutRebuilder
    {
        /// <summary>No layout to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() => current = this;
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class PointerEventData { }

    /// <summary>The host calls these as the event system would.</summary>
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}

/// <summary>Moves objects to a position over a time, frame by frame.</summary>
public static class LeanTween
{
    static readonly List<(GameObject target, Vector3 from, Vector3 to, float seconds, float passed)> tweens = new List<(GameObject, Vector3, Vector3, float, float)>();

    public static void move(GameObject gameObject, Vector3 to, float time) =>
        tweens.Add((gameObject, gameObject.transform.position, to, time, 0));

    internal static void update()
    {
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            var tween = tweens[i];
            tween.passed += Time.deltaTime;
            float t = Math.Min(1, tween.passed / tween.seconds);
            if (tween.target != null) tween.target.transform.position = tween.from + (tween.to - tween.from) * t;
            if (t >= 1 || tween.target == null) tweens.RemoveAt(i); else tweens[i] = tween;
        }
    }
}
