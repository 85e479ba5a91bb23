/* Stand-in of the Unity engine: UnityEngine.UI components (Graphic, Image, Text, Selectable, Button). */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] internal Color _color = Color.white;

        public virtual Color color { get => _color; set => _color = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] internal Sprite _sprite;
        [SerializeField] internal float _alphaHitTestMinimumThreshold;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
        public float alphaHitTestMinimumThreshold { get => _alphaHitTestMinimumThreshold; set => _alphaHitTestMinimumThreshold = value; }

        // The rect takes the sprite's size in pixels.
        public void SetNativeSize()
        {
            if (_sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(_sprite.rect.width, _sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] internal string _text = "";
        [SerializeField] internal int _fontSize = 14;

        public virtual string text { get => _text; set => _text = value ?? ""; }

        // No font is loaded: a character is taken as half the font size wide.
        public float preferredWidth => _text.Length * _fontSize * 0.5f;
    }

    // The target graphic is the Image on the same object.
    public class Selectable : UIBehaviour
    {
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }
    }
}
