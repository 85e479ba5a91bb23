/*
 * Immutable description of one potato slot group: whether it is manual, its name key, harvest
 * count, cycle duration and the slots it contains. Every value is fixed in the constructor and
 * exposed read-only, and the harvest count is held in an ObusfactedLong and read back through its
 * Value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Branovia.PotatoBaron.Library.Data;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Potato
{
	public class PotatoSlotGroupItem
	{
		private readonly PotatoSlotGroup _group;
		private readonly bool _manual;
		private readonly string _nameKey;
		private readonly ObusfactedLong _slotHarvestCount;
		private readonly long _duration;
		private readonly ReadOnlyCollection<PotatoSlot> _slots;

		public PotatoSlotGroupItem(PotatoSlotGroup group, bool manual, long harvestCount, string nameKey, long duration,
			params PotatoSlot[] slots)
		{
			_group = group;
			_manual = manual;
			_nameKey = nameKey;
			_slotHarvestCount = new ObusfactedLong(harvestCount);
			_duration = duration;
			// The params array is copied into a read-only list, so later changes to the caller's
			// array do not alter the group.
			_slots = slots.ToList().AsReadOnly();
		}

		public PotatoSlotGroup Group
		{
			get { return _group; }
		}

		public bool Manual
		{
			get { return _manual; }
		}

		public string NameKey
		{
			get { return _nameKey; }
		}

		public long SlotHarvestCount
		{
			get { return _slotHarvestCount.Value; }
		}

		public long Duration
		{
			get { return _duration; }
		}

		public ReadOnlyCollection<PotatoSlot> Slots
		{
			get { return _slots; }
		}
	}
}
