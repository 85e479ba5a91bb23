/*
 * Flips a checked flag on each button click. Every assignment to IsChecked, even of the same
 * value, refreshes the look and raises OnCheckChanged.
 */
using UnityEngine;
using UnityEngine.UI;

// ToggleGroup не работает на кнопках в других канвасах
// поэтому реализую свою кнопку этого типа
namespace Branovia.PotatoBaron.Library.View
{
	[RequireComponent(typeof(Button))]
	public abstract class ToggleButton : MonoBehaviour
	{
		public delegate void CheckChangedHandler(bool isChecked);
		public event CheckChangedHandler OnCheckChanged;
		
		private bool _isChecked;

		private void Start()
		{
			GetComponent<Button>().onClick.AddListener(() => { IsChecked = !_isChecked; });
		}
		
		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				// Nothing calls UpdateState before the first assignment, so the initial look comes
				// from the object's own setup.
				_isChecked = value;
				UpdateState();
				if (OnCheckChanged != null)
				{
					OnCheckChanged(_isChecked);
				}
			}
		}

		protected abstract void UpdateState();
	}
}
