// Stand-in for Unity's UI: UnityEngine.UI (uGUI components), UnityEngine.Events (UnityEvent with real
// listeners), UnityEngine.EventSystems (UIBehaviour, drag handlers), and Canvas, CanvasGroup and RectOffset.
// Nothing is drawn, and only a HorizontalLayoutGroup lays out; each component keeps what is set, and setting a
// Toggle's isOn, a Dropdown's value or a ScrollRect's position raises onValueChanged as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceCamera = 1
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }

        public int right { get; set; }

        public int top { get; set; }

        public int bottom { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;

        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class PointerEventData
    {
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public Material material { get; set; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// Not clamped here, while Unity's Image clamps fillAmount to 0 through 1.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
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

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int current;

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        public List<OptionData> options { get; set; } = new List<OptionData>();

        // As in Unity: ignored without options or when unchanged, else clamped to the options.
        public int value
        {
            get => current;
            set
            {
                if (value != current && options.Count > 0)
                {
                    current = Math.Clamp(value, 0, options.Count - 1);
                    onValueChanged.Invoke(current);
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 position;

        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        public Vector2 normalizedPosition => position;

        // Moving the content raises onValueChanged, as Unity does when the content has moved.
        public float horizontalNormalizedPosition
        {
            get => position.x;
            set
            {
                if (position.x != value)
                {
                    position.x = value;
                    onValueChanged.Invoke(position);
                }
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }

        public float preferredHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    // Lays its active children out from its left edge at the end of each frame, as Unity's layout rebuild does,
    // and takes their total width, as a content size fitter beside it would.
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        private void LateUpdate()
        {
            RectTransform content = (RectTransform)transform;
            // Children whose LayoutElement sets ignoreLayout are still placed here, while Unity's
            // layout groups leave them out.
            List<RectTransform> items = content.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf).ToList();
            float width = padding.left + padding.right + items.Sum(c => c.sizeDelta.x) + spacing * Math.Max(0, items.Count - 1);
            content.sizeDelta = new Vector2(width, content.sizeDelta.y);
            float x = padding.left - content.pivot.x * width;
            foreach (RectTransform child in items)
            {
                child.localPosition = new Vector3(x + child.sizeDelta.x * child.pivot.x, child.localPosition.y, child.localPosition.z);
                x += child.sizeDelta.x + spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
