// Stand-in for Unity's UI and events (UnityEngine.Events.UnityEvent, UnityEngine.UI.Button, Slider,
// Image, Scrollbar, InputField): they hold what the code sets. A button is pressed with Press, a
// slider moved with its value setter; both fire their events. Listeners the scene wires (Inspector,
// AddPersistentListener) survive RemoveAllListeners, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private List<UnityAction> _persistent = new List<UnityAction>();

        protected abstract void ClearRuntime();

        public void RemoveAllListeners() { ClearRuntime(); }

        public void AddPersistentListener(UnityAction call) { _persistent.Add(call); }

        protected void InvokePersistent()
        {
            foreach (var call in _persistent.ToList())
                Call(() => call());
        }

        // A listener that throws is logged and the others still run, as in Unity.
        protected static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // A copy whose scene-wired listeners call the mapped targets (Instantiate).
        internal UnityEventBase CloneFor(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy._persistent = _persistent
                .Select(c => c.Target is Object ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map((Object)c.Target), c.Method) : c)
                .ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }

        protected override void ClearRuntime() { _calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in _calls.ToList())
                Call(() => call());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }

        protected override void ClearRuntime() { _calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (var call in _calls.ToList())
                Call(() => call(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public enum CanvasUpdate
    {
        Prelayout,
        Layout,
        PostLayout,
        PreRender,
        LatePreRender
    }

    public class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// Any value is kept as given in this stub, unlike Unity, which clamps fillAmount to 0..1.
        /// </summary>
        public float fillAmount { get; set; } = 1;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        // A tap: as in Unity, the frame of the click sees the mouse let go (Input.GetMouseButtonUp).
        public void Press()
        {
            if (interactable && enabled && gameObject.activeInHierarchy)
            {
                Input.ReleaseMouse(0);
                _onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;
        private SliderEvent _onValueChanged = new SliderEvent();

        /// <summary>
        /// Changing a bound here leaves the current value as it is, unlike Unity, whose minValue
        /// and maxValue setters clamp the value again.
        /// </summary>
        public float minValue = 0;
        public float maxValue = 1;

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public virtual float value
        {
            get { return _value; }
            set
            {
                var clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == _value)
                    return;
                _value = clamped;
                _onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// The value is stored unclamped and no event fires, unlike Unity, whose Scrollbar clamps
        /// it to 0..1 and raises onValueChanged.
        /// </summary>
        public float value { get; set; }

        public virtual void Rebuild(CanvasUpdate executing)
        {
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// The text starts as null and setting it fires nothing, unlike Unity, where it starts
        /// empty and a change raises onValueChanged.
        /// </summary>
        public string text { get; set; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Unity's social API: the game imports the namespace and uses nothing from it.
    public interface ILocalUser
    {
    }
}
