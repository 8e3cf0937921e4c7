// Stand-in for the Unity engine (UnityEngine.UI and CanvasGroup): the UI components with their
// state. Text measures its preferred size from the text length and font size, a plain stand-in for
// the renderer. Not Unity's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    public enum HorizontalWrapMode { Wrap, Overflow }

    public enum VerticalWrapMode { Truncate, Overflow }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>
        /// Null here for any graphic without its own override, whereas Unity's Graphic returns its
        /// shared white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;

        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        /// <summary>Longest line times half the font size, plus a little.</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * fontSize * 0.55f;
            }
        }

        public float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * 1.15f; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public float fillAmount = 1f;
        public bool preserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>The sprite's texture, or a small white one without a sprite.</summary>
        public override Texture mainTexture
        {
            // Builds a new white texture on each read without a sprite, where Unity returns one
            // shared texture.
            get { return m_Sprite != null && m_Sprite.texture != null ? (Texture)m_Sprite.texture : new Texture2D(8, 8) { name = "UnityWhite" }; }
        }

        /// <summary>Sizes the rect to the sprite; without a sprite nothing changes.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite == null) return;
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] bool m_Interactable = true;

        public Transition transition = Transition.ColorTint;

        public bool interactable
        {
            get { return m_Interactable; }
            // Only stores the flag; Unity's setter also updates the transition state and deselects
            // a selectable that stops being interactable.
            set { m_Interactable = value; }
        }

        /// <summary>Interactable itself, with no canvas group above it turning interaction off.</summary>
        public bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) break;
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    /// <summary>A scroll view: a drag moves its content, and the position follows where the content lies in its range.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] Vector2 m_NormalizedPosition = Vector2.zero;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        /// <summary>
        /// movementType, inertia and decelerationRate are never read in this stub, so there is no
        /// clamping, elastic pull or momentum, unlike Unity's ScrollRect.
        /// </summary>
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true;
        public float decelerationRate = 0.135f;

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>A change moves the content over its range (centred at 0.5) and raises onValueChanged.</summary>
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                if (m_NormalizedPosition.x == value.x && m_NormalizedPosition.y == value.y) return;
                m_NormalizedPosition = value;
                Vector2 range = Range();
                if (content != null)
                {
                    Vector2 at = content.anchoredPosition;
                    content.anchoredPosition = new Vector2(range.x > 0f ? (0.5f - value.x) * range.x : at.x, range.y > 0f ? (0.5f - value.y) * range.y : at.y);
                }
                if (horizontalScrollbar != null) horizontalScrollbar.value = value.x;
                if (verticalScrollbar != null) verticalScrollbar.value = value.y;
                // Raised at once inside the setter, whereas Unity raises onValueChanged from its
                // LateUpdate after the content moves.
                m_OnValueChanged.Invoke(value);
            }
        }

        /// <summary>How much wider and taller the content is than the view.</summary>
        Vector2 Range()
        {
            return content == null ? Vector2.zero : content.rect.size - ((RectTransform)transform).rect.size;
        }

        public void OnBeginDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            content.anchoredPosition += eventData.delta;
            Vector2 range = Range(), at = content.anchoredPosition;
            normalizedPosition = new Vector2(range.x > 0f ? 0.5f - at.x / range.x : m_NormalizedPosition.x, range.y > 0f ? 0.5f - at.y / range.y : m_NormalizedPosition.y);
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
        public bool useGraphicAlpha = true;
    }

    public class Outline : Shadow { }
}
