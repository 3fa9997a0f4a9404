// Stand-in for Unity's UI, events, event system and TextMeshPro (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, TMPro): plain components holding what src/ reads and writes, no drawing.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIns;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A call stored with a scene or prefab: a target object and a method name.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
    }

    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>The host's part (not a Unity name): stores a call as the editor would.</summary>
        public void AddPersistentCall(Object target, string methodName) =>
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (!call.m_Target) continue;
                MethodInfo m = Engine.FindMethod(call.m_Target.GetType(), call.m_MethodName);
                if (m == null)
                {
                    Debug.LogWarning("No method " + call.m_MethodName + " on " + call.m_Target.GetType().Name);
                    continue;
                }
                m.Invoke(call.m_Target, m.GetParameters().Length == 0 ? null : args);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        UnityAction m_Calls;
        public void AddListener(UnityAction call) => m_Calls += call;
        public void RemoveListener(UnityAction call) => m_Calls -= call;
        public void Invoke()
        {
            InvokePersistent(null);
            m_Calls?.Invoke();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> m_Calls;
        public void AddListener(UnityAction<T0> call) => m_Calls += call;
        public void RemoveListener(UnityAction<T0> call) => m_Calls -= call;
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            m_Calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        /// <summary>
        /// Null when none is set, whereas Unity's Graphic returns its default material instead.
        /// </summary>
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public virtual Texture mainTexture => Texture2D.whiteTexture;
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public override Texture mainTexture => m_Sprite && m_Sprite.texture ? m_Sprite.texture : Texture2D.whiteTexture;
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        public string text { get => m_Text; set => m_Text = value; }
        public Font font { get => m_Font; set => m_Font = value; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
    }

    public class Selectable : Behaviour
    {
        [SerializeField] ColorBlock m_Colors;
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;

        public SliderEvent onValueChanged => m_OnValueChanged;
        public float minValue { get => m_MinValue; set => m_MinValue = value; }
        public float maxValue { get => m_MaxValue; set => m_MaxValue = value; }

        /// <summary>Clamped to min..max; a change fires onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float clamped = Math.Clamp(value, m_MinValue, m_MaxValue);
                if (clamped == m_Value) return;
                m_Value = clamped;
                m_OnValueChanged.Invoke(clamped);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>
        /// A plain stored value here; in Unity it is worked out from the content and viewport, and
        /// setting it moves the content.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped, while Unity keeps it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button { get; set; }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only stores the object, while Unity also sends deselect and select events to the old and
        /// new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
        public void SetText(string sourceText) => m_Text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
