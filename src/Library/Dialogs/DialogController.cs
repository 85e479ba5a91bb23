/*
 * Keeps the dialogs currently on screen in the order they appeared. ShowDialog attaches this
 * controller's shown and hidden callbacks before showing, so the list is filled and emptied only
 * through those callbacks. OnCountChanged reports the new size after each change. CloseTopDialog
 * hides the most recently shown dialog.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Dialogs
{
	public class DialogController
	{
		private readonly RectTransform _containerTransform;

		private readonly List<GameObject> _activeDialogs = new List<GameObject>();
		
		public event CountChangeHandler OnCountChanged;

		public DialogController(RectTransform containerTransform)
		{
			_containerTransform = containerTransform;
		}

		public void ShowDialog(GameObject dialogObject)
		{
			Dialog dialog = dialogObject.GetComponent<Dialog>();
			dialog.AddShownHandler(OnDialogShown)
				.AddHiddenHandler(OnDialogHidden)
				.Show(_containerTransform);
		}
		
		public bool HasActiveDialog()
		{
			return _activeDialogs.Count > 0;
		}

		public void CloseTopDialog()
		{
			// Throws on an empty list; check HasActiveDialog first.
			_activeDialogs[_activeDialogs.Count - 1].GetComponent<Dialog>().Hide();
		}
		
		public void OnDialogShown(GameObject dialog)
		{
			_activeDialogs.Add(dialog);
			OnCountChanged?.Invoke(_activeDialogs.Count);
		}

		public void OnDialogHidden(GameObject dialog)
		{
			_activeDialogs.Remove(dialog);
			OnCountChanged?.Invoke(_activeDialogs.Count);
		}
		
		public delegate void CountChangeHandler(int count);
	}
}
