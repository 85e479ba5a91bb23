/*
 * Holds the fixed data for one shop upgrade: the Purchase it belongs to, its reductions to
 * infection chance, rot chance and duration, a harvest bonus, the purchases it depends on and the
 * slot groups it affects. Everything is set once in a constructor and then only exposed through
 * getters.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;

namespace Branovia.PotatoBaron.Game.Upgrades
{
	public class UpgradeItem
	{
		private readonly Purchase _purchase;
		private readonly ReadOnlyCollection<Purchase> _dependencyUpgrades;
		private readonly ReadOnlyCollection<PotatoSlotGroup> _slotGroups;
		private readonly float _infectionChanceReduction;
		private readonly float _rotChanceReduction;
		private readonly long _durationReduction;
		private readonly long _harvestBonus;

		public UpgradeItem(
			Purchase purchase, 
			float infectionChanceReduction, 
			float rotChanceReduction, 
			long durationReduction,
			long harvestBonus,
			Purchase[] dependencyPurchases, 
			PotatoSlotGroup[] slotGroups)
		{
			_purchase = purchase;
			_infectionChanceReduction = infectionChanceReduction;
			_rotChanceReduction = rotChanceReduction;
			_durationReduction = durationReduction;
			_harvestBonus = harvestBonus;
			// ToList copies the caller's array, so later changes to that array do not reach this
			// item. A null array becomes an empty read-only collection.
			_dependencyUpgrades = dependencyPurchases != null ? dependencyPurchases.ToList().AsReadOnly() : new List<Purchase>().AsReadOnly();
			_slotGroups = slotGroups != null ? slotGroups.ToList().AsReadOnly() : new List<PotatoSlotGroup>().AsReadOnly();
		}

		/// <summary>
		/// This constructor makes a dependency-only upgrade. Its reductions are zero, it has no
		/// slot groups, and _harvestBonus is never assigned, so it keeps the default value of 0.
		/// </summary>
		public UpgradeItem(
			Purchase purchase, 
			Purchase[] dependencyPurchases)
		{
			_purchase = purchase;
			_infectionChanceReduction = 0f;
			_rotChanceReduction = 0f;
			_durationReduction = 0;
			_dependencyUpgrades = dependencyPurchases != null ? dependencyPurchases.ToList().AsReadOnly() : new List<Purchase>().AsReadOnly();
			_slotGroups = new List<PotatoSlotGroup>().AsReadOnly();
		}
		
		public Purchase Purchase => _purchase;

		public float InfectionChanceReduction => _infectionChanceReduction;

		public float RotChanceReduction => _rotChanceReduction;

		public long DurationReduction => _durationReduction;
		
		public long HarvestBonus => _harvestBonus;

		public ReadOnlyCollection<Purchase> DependencyUpgrades => _dependencyUpgrades;
		
		public ReadOnlyCollection<PotatoSlotGroup> SlotGroups => _slotGroups;
	}
}
