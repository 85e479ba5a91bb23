/*
 * Decides whether a location may be entered. Locations outside the locked list always count as
 * unlocked, and each locked one is unlocked by a stored flag or by owning its location purchase.
 * UpdateLockState sets that flag once the player's money reaches three quarters of the purchase
 * price.
 */
using System.Linq;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using static Branovia.PotatoBaron.Library.Common.Context;
using Branovia.PotatoBaron.Library.Utils;
using UnityEngine;
using Random = System.Random;

namespace Branovia.PotatoBaron.Game.Locations
{
	public static class LocationUtils
	{
        /// <summary>
        /// The stored key is this prefix plus the enum name, for example
        /// "LocationUtils_unlocked_Mars".
        /// </summary>
        private const string UnlockLocationPrefPrefix = "LocationUtils_unlocked_";

        /// <summary>
        /// Only Syberia and Mars can be locked. Home, Forest and Market always pass IsUnlocked.
        /// </summary>
        private static readonly Location[] LockedLocations = {
            Location.Syberia,
            Location.Mars
        };

        public static bool IsUnlocked(Location location)
		{
            return !LockedLocations.Contains(location)
                || DataHelper.GetLong(UnlockLocationPrefPrefix + location) > 0
                || ShopUtils.IsPurchased(LocationItemsContainer.Get(location).Purchase);
		}

        /// <summary>
        /// Takes one money snapshot and tests it against each still-locked location. Example: with
        /// a price of 1000, money of 750 or more stores the flag, and 749 does not.
        /// </summary>
        public static void UpdateLockState()
        {
	        long money = PlayerState.GetMoneyCount();
            foreach (Location location in LockedLocations)
            {
                if (!IsUnlocked(location))
                {
	                var purchaseItem = UpgradeShopItemsContainer.Get(LocationItemsContainer.Get(location).Purchase);
                    if (money >= purchaseItem.Price * 0.75f)
                    {
                        SetUnlocked(location, true);
                    }
                }
            }
        }

        /// <summary>
        /// Writing false stores 0, but IsUnlocked still returns true if the location purchase is
        /// owned.
        /// </summary>
        public static void SetUnlocked(Location location, bool unlocked)
        {
            DataHelper.SetLong(UnlockLocationPrefPrefix + location, unlocked ? 1 : 0);
        }
    }
}
