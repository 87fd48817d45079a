// Stand-in for Unity's UI, its events and pointer interfaces (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems), written from what the game's scripts call: no drawing; the host's Engine sends the
// pointer events.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// This carries no data, while Unity's gives the pointer's position, button and press target.
    /// </summary>
    public class PointerEventData { }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    // Toggle, Slider and InputField raise onValueChanged only when a new value is set.
    static class Change
    {
        internal static void Set<T>(ref T field, T value, UnityEvent<T> changed)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            changed.Invoke(value);
        }
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn { get => on; set => Change.Set(ref on, value, onValueChanged); }

        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// There is no minValue or maxValue, so any value is kept, while Unity clamps it to the
        /// slider's range, which is 0 to 1 by default.
        /// </summary>
        public float value { get => current; set => Change.Set(ref current, value, onValueChanged); }
    }

    public class InputField : MonoBehaviour
    {
        string current = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text { get => current; set => Change.Set(ref current, value, onValueChanged); }
    }

    public class ScrollRect : MonoBehaviour
    {
        // Nothing moves here, so there is no fling to stop.
        public void StopMovement() { }
    }
}
