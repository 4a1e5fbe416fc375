// Stand-in for Unity's events and UI (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems):
// persistent and run-time listeners, images, texts, buttons, toggles, input fields and layout
// holders. Buttons and toggles take pointer clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>What the scene sets: a call of the target's method, with a fixed argument or none.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null) =>
            persistent.Add(new PersistentCall { target = target, method = method, argument = argument });

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (PersistentCall call in persistent.ToList())
            {
                if (!call.target) continue;
                MethodInfo m = call.target.GetType().GetMethods().First(x => x.Name == call.method && x.GetParameters().Length <= 1);
                object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { call.argument ?? dynamicArgument };
                Engine.Guard(() => m.Invoke(call.target, args));
            }
        }

        /// <summary>A clone keeps the persistent calls, their targets remapped, and no run-time listener.</summary>
        internal UnityEventBase Copy(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => new PersistentCall { target = remap(p.target), method = p.method, argument = p.argument }).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToList()) Engine.Guard(() => { call(); return null; });
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in listeners.ToList()) Engine.Guard(() => { call(arg0); return null; });
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Here the image is whatever Image sits on the same object; in Unity it is the
        /// selectable's target graphic cast to Image, which may sit on another object or be null.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable && eventData.button == PointerEventData.InputButton.Left) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            // Setting the value here only raises onValueChanged; Unity's Toggle also tells its
            // ToggleGroup and shows or hides its checkmark graphic, neither of which this stub
            // has.
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable && eventData.button == PointerEventData.InputButton.Left) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = "";
    }

    public class ScrollRect : Behaviour { }

    public class VerticalLayoutGroup : Behaviour
    {
        public float spacing;
    }
}
