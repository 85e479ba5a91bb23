/*
 * Scene fills: _content (RectTransform the rows go under), _itemPrefabs (GameObject[] of rows,
 * indexed by view type, each with a RectTransform).
 * Like ListView, but the adapter names a view type for each item and the row is made from that
 * type's prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.View
{
	public class TypedListView : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _content;
		[SerializeField]
		private GameObject[] _itemPrefabs;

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

			ListView.ClearRows(_rows);
			var y = 0f;
			for (var i = 0; i < _adapter.GetItemsCount(); i++)
			{
				var type = _adapter.GetViewTypeNumber(i);
				var row = ListView.AddRow(_itemPrefabs[type], _content, _rows, ref y);
				_adapter.SetupView(i, type, row);
			}
		}

		public interface IListAdapter
		{
			int GetItemsCount();
			int GetViewTypeNumber(int position);
			void SetupView(int position, int type, GameObject itemObject);
		}
	}
}
