/*
 * Animates a press by swapping two images at a fixed interval while the GameObject is active.
 * SetActive turns the object on or off; each enable starts the swapping coroutine anew, and Unity
 * stops it when the object is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game.Tasks
{
    public class AutoClicker : MonoBehaviour
    {
        [SerializeField]
        private Image _upImage;
        [SerializeField]
        private Image _downImage;
        [SerializeField]
        private float _interval = 0.1f;
        private bool _active;

        public bool Active { get { return _active; } }

        public void SetActive(bool active)
        {
            _active = active;
            if (_active)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        void OnEnable()
        {
            StartCoroutine(AlternateImages());
        }

        /// <summary>
        /// One full cycle lasts twice _interval, 0.2 seconds with the default 0.1.
        /// </summary>
        IEnumerator<WaitForSeconds> AlternateImages()
        {
            while (true)
            {
                _upImage.gameObject.SetActive(true);
                _downImage.gameObject.SetActive(false);
                yield return new WaitForSeconds(_interval);
                _upImage.gameObject.SetActive(false);
                _downImage.gameObject.SetActive(true);
                yield return new WaitForSeconds(_interval);
            }
        }
    }
}
