/*
 * Scene fills: _text (LocalizedText).
 * A short message shown over the screen. Show parents and activates it with a localized text; it
 * hides itself after _duration seconds, and Hide destroys it.
 */
using Branovia.PotatoBaron.Library.View;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Dialogs
{
	public class Toast : MonoBehaviour
	{
		[SerializeField]
		private LocalizedText _text;
		[SerializeField]
		private float _duration = 3f;

		private float _time;

		private void Update()
		{
			_time += Time.deltaTime;
			if (_time >= _duration)
			{
				Hide();
			}
		}

		public void Show(RectTransform parent, string textKey)
		{
			_text.SetText(textKey);
			Show(parent);
		}

		public void Show(RectTransform parent, string textKey, params object[] args)
		{
			_text.SetText(textKey, args);
			Show(parent);
		}

		private void Show(RectTransform parent)
		{
			transform.SetParent(parent, false);
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
}
