// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and
// TextMeshPro (TMPro): plain components that keep the values the game sets; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
    }

    public class Dropdown : Selectable
    {
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>current is the enabled one.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Only stores the object; Unity also sends deselect and select events to the old and new
        /// objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            currentSelectedGameObject = selected;
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text;
        public Color color = Color.white;
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public bool enableWordWrapping = true;
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
    }

    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
    }
}
