/*
 * Scene fills: _titleText, _messageText (LocalizedText); _positiveButton, _negativeButton,
 * _neutralButton (Button).
 * The common message dialog with up to three buttons. The setters return the dialog so a caller
 * can chain them. Each button runs its handlers and then hides the dialog; a disabled button is
 * hidden.
 */
using System;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.Dialogs
{
	public class ThreeButtonDialog : Dialog
	{
		[SerializeField]
		private LocalizedText _titleText;
		[SerializeField]
		private LocalizedText _messageText;

		[SerializeField]
		private Button _positiveButton;
		[SerializeField]
		private Button _negativeButton;
		[SerializeField]
		private Button _neutralButton;

		private PositiveHandler _onPositive;
		private NegativeHandler _onNegative;
		private NeutralHandler _onNeutral;

		/// <summary>
		/// The buttons are wired here rather than in Start, so the base Dialog.Start still wires
		/// the close button. Unlike _closeButton, all three buttons are dereferenced without a null
		/// check and must be set in the scene.
		/// </summary>
		private void Awake()
		{
			_positiveButton.onClick.AddListener(OnPositiveClicked);
			// The caller's handlers run before Hide, while the dialog is still active. After them,
			// Hide calls the base hidden handlers and then destroys the object.
			_negativeButton.onClick.AddListener(() =>
			{
				_onNegative?.Invoke();
				Hide();
			});
			_neutralButton.onClick.AddListener(() =>
			{
				_onNeutral?.Invoke();
				Hide();
			});
		}

		/// <summary>
		/// Calling this from code has the same effect as a click: the positive handlers run, then
		/// the dialog hides.
		/// </summary>
		public void OnPositiveClicked()
		{
			_onPositive?.Invoke();
			Hide();
		}

		public ThreeButtonDialog SetTitle(string textKey)
		{
			_titleText.SetText(textKey);
			return this;
		}

		public ThreeButtonDialog SetTitle(string textKey, object[] args)
		{
			_titleText.SetText(textKey, args);
			return this;
		}

		public ThreeButtonDialog SetMessage(string textKey)
		{
			_messageText.SetText(textKey);
			return this;
		}

		public ThreeButtonDialog SetMessage(string textKey, object[] args)
		{
			_messageText.SetText(textKey, args);
			return this;
		}

		public ThreeButtonDialog SetMessage(string delimiter, string[] textKeys)
		{
			_messageText.SetMultiText(delimiter, textKeys);
			return this;
		}

		public ThreeButtonDialog SetMessage(string delimiter, Tuple<string, object[]>[] textData)
		{
			_messageText.SetMultiText(delimiter, textData);
			return this;
		}

		/// <summary>
		/// Turning a button off deactivates its whole object, so it is hidden and takes no clicks.
		/// Passing true shows it again.
		/// </summary>
		public ThreeButtonDialog SetPositiveEnabled(bool enabled)
		{
			_positiveButton.gameObject.SetActive(enabled);
			return this;
		}

		public ThreeButtonDialog SetNegativeEnabled(bool enabled)
		{
			_negativeButton.gameObject.SetActive(enabled);
			return this;
		}

		public ThreeButtonDialog SetNeutralEnabled(bool enabled)
		{
			_neutralButton.gameObject.SetActive(enabled);
			return this;
		}

		/// <summary>
		/// A null handler is ignored. Each added handler is combined into one delegate, and a click
		/// runs them in the order they were added.
		/// </summary>
		public ThreeButtonDialog AddPositiveHandler(PositiveHandler handler)
		{
			if (handler != null)
				_onPositive += handler;
			return this;
		}

		public ThreeButtonDialog AddNegativeHandler(NegativeHandler handler)
		{
			if (handler != null)
				_onNegative += handler;
			return this;
		}

		public ThreeButtonDialog AddNeutralHandler(NeutralHandler handler)
		{
			if (handler != null)
				_onNeutral += handler;
			return this;
		}

		public delegate void PositiveHandler();
		public delegate void NegativeHandler();
		public delegate void NeutralHandler();
	}
}
