/*
 * Scene fills: _closeButton (Button, may be null).
 * Base of every dialog. Show parents the dialog's object under the given transform, activates it
 * and calls the shown handlers; Hide calls the hidden handlers once and destroys the object. The
 * close button, if set, hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.Dialogs
{
	public class Dialog : MonoBehaviour
	{
		[SerializeField]
		protected Button _closeButton;

		private DialogShownHandler _onShown;
		private DialogHiddenHandler _onHidden;
		private bool _hidden;

		protected virtual void Start()
		{
			// Subclasses that also add Hide to this button are safe: Hide runs only once.
			if (_closeButton != null)
			{
				_closeButton.onClick.AddListener(Hide);
			}
		}

		public virtual void Show(RectTransform parent)
		{
			transform.SetParent(parent, false);
			gameObject.SetActive(true);
			_onShown?.Invoke(gameObject);
		}

		public virtual void Hide()
		{
			if (_hidden)
				return;
			_hidden = true;
			_onHidden?.Invoke(gameObject);
			gameObject.SetActive(false);
			Destroy(gameObject);
		}

		public Dialog AddShownHandler(DialogShownHandler handler)
		{
			if (handler != null)
				_onShown += handler;
			return this;
		}

		public Dialog AddHiddenHandler(DialogHiddenHandler handler)
		{
			if (handler != null)
				_onHidden += handler;
			return this;
		}

		public delegate void DialogShownHandler(GameObject dialog);
		public delegate void DialogHiddenHandler(GameObject dialog);
	}
}
