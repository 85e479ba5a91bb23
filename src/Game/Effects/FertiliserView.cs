/*
 * Lets the player drag the fertiliser icon and drop it. A press starts a drag only if a listener
 * is subscribed and fertiliser remains. Drag deltas move the icon, and release raises OnApply at
 * the drop point and glides the icon back to where it started.
 */
using Branovia.PotatoBaron.Library.Utils;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branovia.PotatoBaron.Game.Effects
{
    
    [RequireComponent(typeof(GameMovingObject))]
    public class FertiliserView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        private Vector3 _initPosition;
        private GameMovingObject _movingObject;
        private float _eventScale;
        private bool _dragging;
        
        public event FertiliserApplyHandler OnApply;

        private void Start()
        {
            _initPosition = transform.position;
            _movingObject = GetComponent<GameMovingObject>();
            // Converts pixels to world units. The view spans twice ScreenHalfHeight vertically, so
            // on a 1920-pixel-high screen with ScreenHalfHeight 9.6, each pixel moves the icon
            // 0.01.
            _eventScale =ViewUtils.ScreenHalfHeight * 2 / Screen.height;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnApply != null && FertiliserUtils.GetCount() > 0)
            {
                _dragging = true;
                _movingObject.Stop();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Debug.Log("[FertiliserView] OnPointerUp : " + transform.position);
            if (_dragging)
            {
                OnApply(transform.position);
                _dragging = false;
                // Duration is distance divided by 12.8, so the return glide runs at the same speed
                // wherever the icon was dropped.
                _movingObject.Duration = Vector3.Distance(transform.position, _initPosition) / 12.8f;
                _movingObject.Move(transform.position, _initPosition, o => { });
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_dragging)
            {
                transform.position += new Vector3(eventData.delta.x * _eventScale, eventData.delta.y * _eventScale, 0);
            }
        }

        public delegate void FertiliserApplyHandler(Vector3 position);
    }
}
