/*
 * Holds a fixed table that maps each Location to its LocationItem, built once by the static
 * constructor before Get or GetAll is first used and never changed afterwards by the code here.
 * Get looks one location up, and GetAll hands out a new list of every entry. Each entry is built
 * from three single purchases, two ordered purchase arrays and an array of potato slot groups.
 * Callers must be ready for the Market entry, whose three single purchases are Purchase.None and
 * whose three arrays are null.
 */
using System.Collections.Generic;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Locations
{
	public static class LocationItemsContainer
	{
		/// <summary>
		/// Keyed by the Location enum and filled only by the static constructor, so all five
		/// entries exist from first use.
		/// </summary>
		private static readonly Dictionary<Location, LocationItem> Items;

		/// <summary>
		/// Checks the key first, so any Location value with no entry gives null instead of throwing
		/// KeyNotFoundException.
		/// </summary>
		public static LocationItem Get(Location location)
		{
			if (Items.ContainsKey(location))
				return Items[location];
			return null;
		}

		/// <summary>
		/// Copies the values into a new list, so callers may add to or remove from it without
		/// touching the table, though the LocationItem objects themselves are shared. Dictionary
		/// gives no promised order, so callers should not rely on the order of this list.
		/// </summary>
		public static List<LocationItem> GetAll()
		{
			return new List<LocationItem>(Items.Values);
		}

		/// <summary>
		/// Runs once before the first access to the class, so Get and GetAll never see an empty
		/// table.
		/// </summary>
		static LocationItemsContainer()
		{
			// Arrays keep the order written here. Syberia lists field 2 before field 1 in both its
			// purchase array and its slot-group array, so the two arrays stay position-aligned.
			// Home passes Purchase.None for its first two purchases.
			Items = new Dictionary<Location, LocationItem>
			{
				{Location.Home, new LocationItem(
					Location.Home,
					Purchase.None,
					Purchase.None,
					Purchase.HomeTractor,
					new[]
					{
						Purchase.HomeField1,
						Purchase.HomeSeedField1,
						Purchase.HomeField2,
						Purchase.HomeSeedField2,
						Purchase.HomeField3,
						Purchase.HomeSeedField3
					},
					new[]
					{
						Purchase.HomeHoe,
						Purchase.HomeCan,
						Purchase.HomeSecateurs,
						Purchase.HomeRake,
						Purchase.HomeWheelbarrow,
						Purchase.HomeBags1,
						Purchase.HomeBags2,
						Purchase.HomeTable,
						Purchase.HomeShovel,
						Purchase.HomeCock,
						Purchase.HomeHen,
						Purchase.HomeTruck,
						Purchase.HomeBoth,
						Purchase.HomeDogFood,
						Purchase.HomeMill,
						Purchase.HomeMillBags
					},
					new[]
					{
						PotatoSlotGroup.HomeManual,
						PotatoSlotGroup.HomeField1,
						PotatoSlotGroup.HomeField2,
						PotatoSlotGroup.HomeField3
					})
				},
				{Location.Forest, new LocationItem(
					Location.Forest,
					Purchase.ForestLocation,
					Purchase.ForestLocation,
					Purchase.ForestBulldozer,
					new[]
					{
						Purchase.ForestCutField1,
						Purchase.ForestPlowField1,
						Purchase.ForestSeedField1,
						Purchase.ForestCutField2,
						Purchase.ForestPlowField2,
						Purchase.ForestSeedField2,
						Purchase.ForestCutField3,
						Purchase.ForestPlowField3,
						Purchase.ForestSeedField3,
						Purchase.ForestPlowField4,
						Purchase.ForestSeedField4
					},
					new[]
					{
						Purchase.ForestFlag1,
						Purchase.ForestFlag2,
						Purchase.ForestShovel,
						Purchase.ForestBucket,
						Purchase.ForestRake1,
						Purchase.ForestRake2,
						Purchase.ForestRespirator,
						Purchase.ForestScarecrow1,
						Purchase.ForestSprayer1,
						Purchase.ForestSprayer2,
						Purchase.ForestEagle,
						Purchase.ForestScarecrow2,
						Purchase.ForestHorse,
						Purchase.ForestPlow,
						Purchase.ForestDrone1,
						Purchase.ForestDrone2
					},
					new[]
					{
						PotatoSlotGroup.ForestField1,
						PotatoSlotGroup.ForestField2,
						PotatoSlotGroup.ForestField3,
						PotatoSlotGroup.ForestField4
					})
				},
				{Location.Syberia, new LocationItem(
					Location.Syberia,
					Purchase.SyberiaLocation,
					Purchase.SyberiaLocation,
					Purchase.SyberiaDragon,
					new[]
					{
						Purchase.SyberiaPlowField2,
						Purchase.SyberiaSeedField2,
						Purchase.SyberiaPlowField1,
						Purchase.SyberiaSeedField1,
						Purchase.SyberiaPlowField3,
						Purchase.SyberiaSeedField3
					},
					new[]
					{
						Purchase.SyberiaBonfire1,
						Purchase.SyberiaWarmEarth1,
						Purchase.SyberiaBonfire2,
						Purchase.SyberiaWarmEarth2,
						Purchase.SyberiaBonfire3,
						Purchase.SyberiaWarmEarth3,
						Purchase.SyberiaScarf,
						Purchase.SyberiaTorch,
						Purchase.SyberiaSnowman,
						Purchase.SyberiaLamp,
						Purchase.SyberiaHeater3
					},
					new[]
					{
						PotatoSlotGroup.SyberiaField2,
						PotatoSlotGroup.SyberiaField1,
						PotatoSlotGroup.SyberiaField3
					})
				},
				{Location.Mars, new LocationItem(
					Location.Mars,
					Purchase.MarsLocation,
					Purchase.MarsLocation,
					Purchase.MarsRover,
					new[]
					{
						Purchase.MarsGreenhouse1,
						Purchase.MarsGreenhouse2,
						Purchase.MarsGreenhouse3,
						Purchase.MarsGreenhouse4,
						Purchase.MarsGround,
						Purchase.MarsSeedPotato
					},
					new[]
					{
						Purchase.MarsWateringCan,
						Purchase.MarsHose1,
						Purchase.MarsTube1,
						Purchase.MarsGas,
						Purchase.MarsTube2,
						Purchase.MarsHose2,
						Purchase.MarsOxygen,
						Purchase.MarsTube3,
						Purchase.MarsPourSystem,
						Purchase.MarsSpaceSuit
					},
					new[]
					{
						PotatoSlotGroup.MarsField
					})
				},
				{Location.Market, new LocationItem(
					Location.Market,
					Purchase.None,
					Purchase.None,
					Purchase.None,
					null,
					null,
					null)
				}
			};
		}
	}
}
