/*
 * Lets the player type a count digit by digit on an on-screen keypad, with a blinking caret after
 * the number while the keypad is open. The keypad reports key presses and visibility through the
 * callback methods. Each view refresh then repositions the caret once the frame's layout has
 * settled.
 */
using System.Collections;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
	public class KeyboardChooseCountView : ChooseCountView, Keyboard.ICallback
	{
		[SerializeField] private Button _keyboardButton;
		[SerializeField] private Keyboard _keyboard;
		[SerializeField] private GameObject _caretObject;

		private Vector2 _caretInitPosition;
		private Coroutine _caretUpdateCoroutine;

		private void Awake()
		{
			// Only the starting y is reused; x is recomputed on every refresh.
			_caretInitPosition = _caretObject.transform.localPosition;
			OnVisibilityChanged(false);
		}

		protected override void Start()
		{
			base.Start();
			
			if (_keyboardButton != null)
			{
				_keyboardButton.onClick.AddListener(() =>
				{
					_keyboard.Show();
				});
			}

			if (_keyboard != null)
			{
				_keyboard.Callback = this;
				_keyboard.HideImmediately();
			}
		}

		public void OnNumberInput(int number)
		{
			// Appends the digit on the right: a count of 12 and a 5 give 125.
			SetCount(Count * 10 + number);
		}

		public void OnDeleteNumber()
		{
			// Integer division drops the last digit: 125 becomes 12, and 7 becomes 0.
			SetCount(Count / 10);
		}

		public void OnVisibilityChanged(bool visible)
		{
			if (visible)
			{
				if (_caretUpdateCoroutine != null)
				{
					StopCoroutine(_caretUpdateCoroutine);
				}
				_caretUpdateCoroutine = StartCoroutine(BlinkCaret());
			}
			else
			{
				if (_caretUpdateCoroutine != null)
				{
					StopCoroutine(_caretUpdateCoroutine);
					_caretUpdateCoroutine = null;
				}
				
				_caretObject.SetActive(false);
			}
		}

		protected override void UpdateView()
		{
			base.UpdateView();
			
			StartCoroutine(UpdateCaretPosition());
		}

		private IEnumerator UpdateCaretPosition()
		{
			// Waiting until the end of the frame lets the text reflect the new count before its
			// width is measured.
			yield return new WaitForEndOfFrame();
			
			var textWidth = ViewUtils.GetOneLineTextWidth(CountText.GetComponent<Text>());
			var sizeDeltaX = CountText.GetComponent<RectTransform>().sizeDelta.x;
			// Half the narrower of text width and box width, times the x scale: width 80 in a
			// 200-wide box at scale 1 gives x = 40.
			var x = Mathf.Min(textWidth, sizeDeltaX) / 2f * CountText.transform.localScale.x;

			_caretObject.transform.localPosition = new Vector3(x, _caretInitPosition.y);
		}

		private IEnumerator BlinkCaret()
		{
			// Cycles every 0.5 s (0.3 s shown, 0.2 s hidden) until OnVisibilityChanged(false)
			// stops it.
			for (;;)
			{
				_caretObject.SetActive(true);
				yield return new WaitForSeconds(0.3f);
				_caretObject.SetActive(false);
				yield return new WaitForSeconds(0.2f);
			}
		}

		public Keyboard Keyboard
		{
			get { return _keyboard; }
			set
			{
				_keyboard = value;
				if (_keyboard != null)
				{
					_keyboard.Callback = this;
				}
				// Brings the caret in line with the new keyboard's current visibility.
				OnVisibilityChanged(_keyboard != null && _keyboard.Visible);
			}
		}
	}
}
