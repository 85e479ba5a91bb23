/*
 * Scene fills: _digitButtons (Button[10], index = digit), _deleteButton, _closeButton (Button).
 * The on-screen number keypad. Key presses go to the callback; Show and the hiding calls turn
 * the keypad's object on and off and report the new visibility to the callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
	public class Keyboard : MonoBehaviour
	{
		[SerializeField]
		private Button[] _digitButtons;
		[SerializeField]
		private Button _deleteButton;
		[SerializeField]
		private Button _closeButton;

		private void Awake()
		{
			for (var i = 0; i < _digitButtons.Length; i++)
			{
				var digit = i;
				_digitButtons[i].onClick.AddListener(() => Callback?.OnNumberInput(digit));
			}
			_deleteButton.onClick.AddListener(() => Callback?.OnDeleteNumber());
			_closeButton.onClick.AddListener(HideImmediately);
		}

		public void Show()
		{
			SetVisible(true);
		}

		public void HideImmediately()
		{
			SetVisible(false);
		}

		private void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
			Callback?.OnVisibilityChanged(visible);
		}

		public bool Visible
		{
			get { return gameObject.activeSelf; }
		}

		public ICallback Callback { get; set; }

		public interface ICallback
		{
			void OnNumberInput(int number);
			void OnDeleteNumber();
			void OnVisibilityChanged(bool visible);
		}
	}
}
