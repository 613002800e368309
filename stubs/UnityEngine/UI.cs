// Stand-in for the game engine's UI components, UI events and tap delivery (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems); not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            foreach (var c in calls.ToArray()) c();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float _fillAmount = 1f;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        public void SetNativeSize() { }    // placeholder sprites have no pixel size
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        // Not serialized: a copy made by Instantiate starts with no listeners.
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    // Where a finger's tap goes: to a shown button (active, enabled, not scaled to nothing),
    // unless the nearest GraphicRaycaster above it is disabled (as while an ad shows).
    public static class EventSystem
    {
        internal static bool Shows(Button button)
        {
            if (!button || !button.enabled || !button.gameObject.activeInHierarchy) return false;
            for (var t = button.transform; t is not null; t = t.parent)
                if (t.localScale.x == 0 || t.localScale.y == 0) return false;
            return true;
        }

        internal static bool CanTap(Button button)
        {
            if (!Shows(button)) return false;
            for (var t = button.transform; t is not null; t = t.parent)
                if (t.GetComponent<GraphicRaycaster>() is GraphicRaycaster r) return r.enabled;
            return true;
        }

        public static bool Tap(Button button)
        {
            if (!CanTap(button)) return false;
            try { button.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }
    }
}
