/*
 * Immutable description of one location: its purchases, shop items and potato slot groups. The
 * constructor copies each array into a new list and wraps that list read-only, so neither callers
 * nor later changes to the passed arrays can add or remove entries.
 */
using System.Collections.Generic;
using Branovia.PotatoBaron.Game.Potato;
using System.Collections.ObjectModel;
using System.Linq;
using Branovia.PotatoBaron.Game.Shop;

namespace Branovia.PotatoBaron.Game.Locations
{
	public class LocationItem
	{
		public Location Location { get { return _location; } }

		public Purchase Purchase { get { return _purchase; } }

		public Purchase LocationShopItem { get { return _locationShopItem; } }

		public Purchase MainUpgradeShopItem { get { return _mainUpgradeShopItem; } }

		public ReadOnlyCollection<Purchase> FieldShopItems { get { return _fieldShopItems; } } 

		public ReadOnlyCollection<Purchase> UpgradeShopItems { get { return _upgradeShopItems; } }

		public ReadOnlyCollection<PotatoSlotGroup> PotatoSlotGroups { get { return _potatoSlotGroups; } }

		public LocationItem(Location location, Purchase purchase, Purchase locationShopItem, Purchase mainUpgradeShopItem, Purchase[] fieldShopItems,
			Purchase[] upgradeShopItems, PotatoSlotGroup[] potatoSlotGroups)
		{
			_location = location;
			_purchase = purchase;
			_locationShopItem = locationShopItem;
			_mainUpgradeShopItem = mainUpgradeShopItem;
			// A null array becomes an empty collection, so FieldShopItems, UpgradeShopItems and
			// PotatoSlotGroups are never null, though they may be empty.
			_fieldShopItems = fieldShopItems != null ? fieldShopItems.ToList().AsReadOnly() : new List<Purchase>().AsReadOnly();
			_upgradeShopItems = upgradeShopItems != null ? upgradeShopItems.ToList().AsReadOnly() : new List<Purchase>().AsReadOnly();
			_potatoSlotGroups = potatoSlotGroups != null ? potatoSlotGroups.ToList().AsReadOnly() : new List<PotatoSlotGroup>().AsReadOnly();
		}

		private readonly Location _location;

		private readonly Purchase _purchase;

		private readonly Purchase _locationShopItem;

		private readonly Purchase _mainUpgradeShopItem;

		private readonly ReadOnlyCollection<Purchase> _fieldShopItems;

		private readonly ReadOnlyCollection<Purchase> _upgradeShopItems;

		private readonly ReadOnlyCollection<PotatoSlotGroup> _potatoSlotGroups;
	}
}
