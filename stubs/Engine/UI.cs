// Stand-in for Unity's UI, events and event-system types: graphics that hold what they show, buttons whose
// clicks the host delivers, and the drag handler interfaces.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {

    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            listeners.Add(call);
        }

        public void RemoveAllListeners() {
            listeners.Clear();
        }

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) {
                call();
            }
        }
    }
}

namespace UnityEngine.UI {

    public class Graphic : Behaviour {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform {
            get { return (RectTransform)transform; }
        }
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic {
        public string text = string.Empty;
        public int fontSize = 14;
        public TextAnchor alignment;
        public Font font;
    }

    public struct ColorBlock {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
    }

    public class Button : Behaviour {
        public class ButtonClickedEvent : UnityEvent {
        }

        public bool interactable = true;
        /// <summary>
        /// All four colours start white here; Unity's default block darkens the highlighted,
        /// pressed and disabled colours and makes disabled half transparent.
        /// </summary>
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.white };
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>The click saved in the prefab view, called before the listeners added in code.</summary>
        internal Prefab.Click savedClick;

        public Image image {
            get { return GetComponent<Image>(); }
        }
    }
}

namespace UnityEngine.EventSystems {

    public class PointerEventData {
        public Vector2 position;
    }

    public interface IBeginDragHandler {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler {
        void OnEndDrag(PointerEventData eventData);
    }
}
