/*
 * A scene component that owns a DialogController on the canvas and offers ready-made dialogs, a
 * progress overlay and toasts. Every message dialog is a fresh copy of one prefab, whose
 * ThreeButtonDialog is set up by chained calls and then handed to the controller. Two-button
 * variants turn off the neutral button; one-button variants turn off the positive and negative
 * buttons. OnBackKey closes the top dialog and reports whether it used the key. At most one
 * progress overlay and one tracked toast exist at a time.
 */
using System;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Dialogs
{
	public class DialogsContainer : MonoBehaviour
	{
		[SerializeField]
		private GameObject _commonDialogPrefab;
		
		[SerializeField]
		private GameObject _progressLayoutPrefab;
		
		[SerializeField]
		private GameObject _toastPrefab;

		[Tooltip("Automatically assigned if null")]
		[SerializeField]
		private Canvas _canvas;

		private GameObject _progressLayout;

		private GameObject _currentToast;
		
		private DialogController _dialogController;

		private void Awake()
		{
			// Falls back to the first Canvas found in the scene; one must exist, since the
			// controller is built on its RectTransform.
			if (_canvas == null)
			{
				_canvas = FindObjectOfType<Canvas>();
			}
			
			_dialogController = new DialogController(_canvas.GetComponent<RectTransform>());
		}

		private void Start()
		{
		}

		public bool HasActiveDialog()
		{
			return _dialogController.HasActiveDialog();
		}

		public bool OnBackKey()
		{
			// Returns true only when a dialog was closed, so the caller can skip its own back
			// handling.
			if (_dialogController.HasActiveDialog())
			{
				_dialogController.CloseTopDialog();
				return true;
			}

			return false;
		}

		public void ShowDialog(GameObject dialog)
		{
			_dialogController.ShowDialog(dialog);
		}

		/// <summary>
		/// Listeners receive the number of open dialogs after each show or hide.
		/// </summary>
		public void AddCountChangeListener(DialogController.CountChangeHandler countChangeHandler)
		{
			_dialogController.OnCountChanged += countChangeHandler;
		}

		public void RemoveCountChangeListener(DialogController.CountChangeHandler countChangeHandler)
		{
			_dialogController.OnCountChanged -= countChangeHandler;
		}

		public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, string messageKey,
			ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null)
		{
			// Each call makes a new instance; the returned component lets the caller chain more
			// setup after it is shown.
			var dialog = Instantiate(_commonDialogPrefab);
			dialog.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(messageKey)
				.SetNeutralEnabled(false)
				.AddPositiveHandler(positiveHandler).AddNegativeHandler(negativeHandler);
			ShowDialog(dialog);
			return dialog.GetComponent<ThreeButtonDialog>();
		}
		
		/// <summary>
		/// Same as above, with format arguments for the title and message keys.
		/// </summary>
		public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, object[] titleArgs, string messageKey, object[] messageArgs,
			ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null)
		{
			var dialog = Instantiate(_commonDialogPrefab);
			dialog.GetComponent<ThreeButtonDialog>().SetTitle(titleKey, titleArgs).SetMessage(messageKey, messageArgs)
				.SetNeutralEnabled(false)
				.AddPositiveHandler(positiveHandler).AddNegativeHandler(negativeHandler);
			ShowDialog(dialog);
			return dialog.GetComponent<ThreeButtonDialog>();
		}

		/// <summary>
		/// Takes several message keys with a delimiter and, unlike the overloads above, also
		/// registers hiddenHandler.
		/// </summary>
		public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, string delimiter, string[] messageKeys,
			ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null,
			 Dialog.DialogHiddenHandler hiddenHandler = null)
		{
			var dialog = Instantiate(_commonDialogPrefab);
			dialog.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(delimiter, messageKeys)
				.SetNeutralEnabled(false)
				.AddPositiveHandler(positiveHandler).AddNegativeHandler(negativeHandler)
				.AddHiddenHandler(hiddenHandler);
			ShowDialog(dialog);
			return dialog.GetComponent<ThreeButtonDialog>();
		}

		/// <summary>
		/// Like the previous overload, but each message part carries its own format arguments in a
		/// Tuple.
		/// </summary>
		public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, string delimiter,
			Tuple<string, object[]>[] messageData, ThreeButtonDialog.PositiveHandler positiveHandler,
			ThreeButtonDialog.NegativeHandler negativeHandler = null,
			Dialog.DialogHiddenHandler hiddenHandler = null)
		{
			var dialog = Instantiate(_commonDialogPrefab);
			dialog.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(delimiter, messageData)
				.SetNeutralEnabled(false)
				.AddPositiveHandler(positiveHandler).AddNegativeHandler(negativeHandler)
				.AddHiddenHandler(hiddenHandler);
			ShowDialog(dialog);
			return dialog.GetComponent<ThreeButtonDialog>();
		}

		/// <summary>
		/// Only the neutral button stays enabled; handler may be left null.
		/// </summary>
		public ThreeButtonDialog ShowOneButtonDialog(string titleKey, string messageKey,
			ThreeButtonDialog.NeutralHandler handler = null)
		{
			var dialog = Instantiate(_commonDialogPrefab);
			dialog.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(messageKey)
				.SetPositiveEnabled(false).SetNegativeEnabled(false)
				.AddNeutralHandler(handler);
			ShowDialog(dialog);
			return dialog.GetComponent<ThreeButtonDialog>();
		}
		
		public ThreeButtonDialog ShowOneButtonDialog(string titleKey, object[] titleArgs, string messageKey, object[] messageArgs,
			ThreeButtonDialog.NeutralHandler handler = null)
		{
			var dialog = Instantiate(_commonDialogPrefab);
			dialog.GetComponent<ThreeButtonDialog>().SetTitle(titleKey, titleArgs).SetMessage(messageKey, messageArgs)
				.SetPositiveEnabled(false).SetNegativeEnabled(false)
				.AddNeutralHandler(handler);
			ShowDialog(dialog);
			return dialog.GetComponent<ThreeButtonDialog>();
		}

		public ThreeButtonDialog ShowOneButtonDialog(string titleKey, string delimiter, string[] messageKeys,
			ThreeButtonDialog.NeutralHandler handler = null)
		{
			var dialog = Instantiate(_commonDialogPrefab);
			dialog.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(delimiter, messageKeys)
				.SetPositiveEnabled(false).SetNegativeEnabled(false)
				.AddNeutralHandler(handler);
			ShowDialog(dialog);
			return dialog.GetComponent<ThreeButtonDialog>();
		}
		
		/// <summary>
		/// Wraps the single Tuple in a one-element array to reuse the array form of SetMessage.
		/// </summary>
		public ThreeButtonDialog ShowOneButtonDialog(string titleKey, string delimiter,
			Tuple<string, object[]> messageData, ThreeButtonDialog.NeutralHandler handler = null)
		{
			var dialog = Instantiate(_commonDialogPrefab);
			dialog.GetComponent<ThreeButtonDialog>().SetTitle(titleKey).SetMessage(delimiter, new[] {messageData})
				.SetPositiveEnabled(false).SetNegativeEnabled(false)
				.AddNeutralHandler(handler);
			ShowDialog(dialog);
			return dialog.GetComponent<ThreeButtonDialog>();
		}

		/// <summary>
		/// Parents the overlay to the first Canvas found rather than to _canvas; repeat calls while
		/// one exists do nothing.
		/// </summary>
		public void ShowProgress()
		{
			if (_progressLayout == null)
			{
				_progressLayout =
					Instantiate(_progressLayoutPrefab, FindObjectOfType<Canvas>().GetComponent<RectTransform>());
			}
		}

		public void HideProgress()
		{
			if (_progressLayout != null)
			{
				// Deactivating first hides the overlay at once, since Destroy only takes effect at
				// the end of the frame.
				_progressLayout.SetActive(false);
				Destroy(_progressLayout);
				_progressLayout = null;
			}
		}

		public void ShowToast(string textKey)
		{
			// Hides the previous toast so a new one replaces it instead of stacking.
			if (_currentToast != null)
			{
				_currentToast.GetComponent<Toast>().Hide();
			}
			
			_currentToast = Instantiate(_toastPrefab);
			_currentToast.GetComponent<Toast>().Show(_canvas.GetComponent<RectTransform>(), textKey);
		}

		/// <summary>
		/// Same replacement rule, passing objects as format arguments for textKey.
		/// </summary>
		public void ShowToast(string textKey, params object[] objects)
		{
			if (_currentToast != null)
			{
				_currentToast.GetComponent<Toast>().Hide();
			}
			
			_currentToast = Instantiate(_toastPrefab);
			_currentToast.GetComponent<Toast>().Show(_canvas.GetComponent<RectTransform>(), textKey, objects);
		}
	}
}
