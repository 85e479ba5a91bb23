/*
 * Scene fills: _content (RectTransform the rows go under), _itemPrefab (GameObject of one row,
 * with a RectTransform).
 * Shows one row per adapter item, stacked downwards from the top of the content. OnItemsChanged
 * rebuilds every row and lets the adapter set each one up; with no adapter set it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.View
{
	public class ListView : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _content;
		[SerializeField]
		private GameObject _itemPrefab;

		private readonly List<GameObject> _rows = new List<GameObject>();
		private IListAdapter _adapter;

		public void SetAdapter(IListAdapter adapter)
		{
			_adapter = adapter;
			OnItemsChanged();
		}

		public void OnItemsChanged()
		{
			if (_adapter == null)
				return;

			ClearRows(_rows);
			var y = 0f;
			for (var i = 0; i < _adapter.GetItemsCount(); i++)
			{
				var row = AddRow(_itemPrefab, _content, _rows, ref y);
				_adapter.SetupView(i, row);
			}
		}

		/// <summary>
		/// Hidden at once, since Destroy takes effect only at the end of the frame.
		/// </summary>
		internal static void ClearRows(List<GameObject> rows)
		{
			foreach (var row in rows)
			{
				row.SetActive(false);
				Destroy(row);
			}
			rows.Clear();
		}

		/// <summary>
		/// Places the new row at y and moves y down by its height, then sizes the content to fit.
		/// </summary>
		internal static GameObject AddRow(GameObject prefab, RectTransform content, List<GameObject> rows, ref float y)
		{
			var row = Instantiate(prefab, content);
			row.SetActive(true);
			var rowTransform = row.GetComponent<RectTransform>();
			rowTransform.localPosition = new Vector3(rowTransform.localPosition.x, y, 0);
			y -= rowTransform.sizeDelta.y;
			content.sizeDelta = new Vector2(content.sizeDelta.x, -y);
			rows.Add(row);
			return row;
		}

		public interface IListAdapter
		{
			int GetItemsCount();
			void SetupView(int i, GameObject itemObject);
		}
	}
}
