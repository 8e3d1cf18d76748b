// Stand-in for Unity's API (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the UI
// components that src/ uses, their events, the event system and the pointer and drag interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material = new Material();
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth, preferredHeight, flexibleWidth, flexibleHeight;
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        int selected;

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        // Clamped to the options; a change fires onValueChanged.
        public int value
        {
            get => selected;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (value == selected)
                    return;
                selected = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string text in texts)
                options.Add(new OptionData(text));
        }
    }

    public class InputField : MonoBehaviour
    {
        string current = "";

        public Text textComponent;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        // The text component shows what is set.
        public string text
        {
            get => current;
            set
            {
                current = value;
                if (textComponent != null)
                    textComponent.text = value;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Unity also sends deselect and select events to the old and new objects, whereas this
        /// stub only records the object.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public GameObject pointerDrag;

        /// <summary>
        /// The event system argument is ignored, whereas Unity keeps it on the event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}
