/*
 * Forwards press and release to a callback while tracking one pointer. The first pointer down is
 * remembered and later touches are ignored. Only that same pointer's release fires the up callback
 * and frees the button.
 */
using UnityEngine.EventSystems;

namespace DefaultNamespace
{
    public class EffectButton : UnityEngine.MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private IEffectButtonCallback _callback;
        /// <summary>
        /// -1 means no pointer holds the button.
        /// </summary>
        private int _pointerId = -1;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_pointerId < 0)
            {
                _callback.OnPointerDown();
                _pointerId = eventData.pointerId;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.pointerId == _pointerId)
            {
                _callback.OnPointerUp();
                _pointerId = -1;
            }
        }

        public IEffectButtonCallback Callback
        {
            get => _callback;
            set => _callback = value;
        }

        public interface IEffectButtonCallback
        {
            void OnPointerDown();
            void OnPointerUp();
        }
    }
}
