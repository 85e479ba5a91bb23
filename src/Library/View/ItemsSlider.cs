/*
 * Scene fills: _toggleButton (Button), _itemsPanel (GameObject holding the item buttons).
 * A list of items that opens and closes: the toggle button flips it, and the items panel is shown
 * only while it is expanded. OnExpandChanged is raised on each change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
	public class ItemsSlider : MonoBehaviour
	{
		[SerializeField]
		private Button _toggleButton;
		[SerializeField]
		private GameObject _itemsPanel;

		private bool _expanded;

		public event ExpandChangeHandler OnExpandChanged;

		private void Awake()
		{
			_itemsPanel.SetActive(_expanded);
			_toggleButton.onClick.AddListener(() => SetExpanded(!_expanded));
		}

		public void SetExpanded(bool expanded)
		{
			if (_expanded == expanded)
				return;
			_expanded = expanded;
			_itemsPanel.SetActive(expanded);
			OnExpandChanged?.Invoke(expanded);
		}

		public bool Expanded
		{
			get { return _expanded; }
		}

		public delegate void ExpandChangeHandler(bool expanded);
	}
}
