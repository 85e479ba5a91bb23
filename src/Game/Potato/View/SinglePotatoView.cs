/*
 * Draws one touchable bush whose sprite and offset follow its state at once on every assignment,
 * with no delay and no flight handling. Moving the pointer over it raises OnCollect through
 * CollectPotato.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branovia.PotatoBaron.Game.Potato.View
{
    // Куст картошки функционалом
    [RequireComponent(typeof(SpriteRenderer))]
    public class SinglePotatoView : ActivePotatoView, IPointerEnterHandler
    {
        [Header("Order by PotatoState enum")]
        [SerializeField]
        private Sprite[] _potatoSprites;

        // Изначальная позиция
        private Vector3 _initPosition;

        // Изначальная величина
        private Vector3 _initScale;

        // Спрайт
        private SpriteRenderer _image;

        private void Awake() {
            _initPosition = transform.position;
            _initScale = transform.localScale;
            _image = GetComponent<SpriteRenderer>();

            // Sprites are indexed by the state's integer value, so the array needs one entry per
            // enum name, in enum order.
            if (_potatoSprites.Length != PotatoState.GetNames(typeof(PotatoState)).Length) {
                throw new System.SystemException("Potato sprites count not match potato states count : '" + _potatoSprites.Length + " != " +
                                                 PotatoState.GetNames(typeof(PotatoState)).Length + "'.");
            }
        }

        private void UpdateImage() {
            _image.sprite = _potatoSprites[(int) PotatoStateItem.State];
            // Unlike the passive bush, this view never resets the scale; the offset is scaled by
            // the scale recorded in Awake.
            transform.position = new Vector3(_initPosition.x + StateItem.Shift.x * _initScale.x, _initPosition.y + StateItem.Shift.y * _initScale.y, _initPosition.z);
        }

        /// <summary>
        /// Fires on pointer enter, not on press, so sweeping the pointer across several bushes
        /// collects each one.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData) {
            CollectPotato();
        }

        public override PotatoStateItem StateItem {
            get => PotatoStateItem;
            set
            {
                base.StateItem = value;
                UpdateImage();
            }
        }
    }
}
