/*
 * Wraps an in-game upgrade for the shop, with ownership taken from ShopUtils and dependencies from
 * UpgradeItemsContainer. Price drops by a quarter while the Mask premium flag is set. An item
 * counts as blocked only when it has dependencies and none of them is owned.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Game.Upgrades;
using Branovia.PotatoBaron.Shop;

namespace Branovia.PotatoBaron.Game.Shop {
    public class UpgradeShopItem : ShopItem {
        private const string IconsFolder = "CommonShopItems";

        private readonly Purchase _purchase;

        public UpgradeShopItem(string nameKey, string descriptionKey, string iconKey, long price1, long price2,
            Purchase purchase) : base(nameKey, descriptionKey, iconKey, IconsFolder, price1, price2) {
            _purchase = purchase;
        }

        /// <summary>
        /// Truncates after the discount, e.g. 999 * 0.75 = 749.25 becomes 749.
        /// </summary>
        public override long Price => PremPurchaseUtils.IsPurchased(PremPurchase.Mask)
            ? (long) (base.Price * 0.75f)
            : base.Price;

        public override bool Purchased => ShopUtils.IsPurchased(_purchase);

        /// <summary>
        /// Owning any one dependency unblocks the item; an item with no entry or no dependencies is
        /// never blocked.
        /// </summary>
        public override bool Blocked {
            get {
                var item = UpgradeItemsContainer.Get(_purchase);
                return item != null && item.DependencyUpgrades.Count > 0 &&
                       item.DependencyUpgrades.All(purchase => !ShopUtils.IsPurchased(purchase));
            }
        }

        /// <summary>
        /// Returns an empty list when the upgrade has no entry in UpgradeItemsContainer.
        /// </summary>
        public List<Purchase> GetMissingDepencies() {
            var item = UpgradeItemsContainer.Get(_purchase);
            return item != null?
                item.DependencyUpgrades.Where(purchase => !ShopUtils.IsPurchased(purchase)).ToList() : new List<Purchase>();
        }

        public Purchase Purchase => _purchase;

        public bool Reusable => false;

        /// <summary>
        /// Reusable is false, so Count is 1 when owned and 0 otherwise.
        /// </summary>
        public long Count => Reusable ? ShopUtils.GetPurchaseCount(_purchase) : ShopUtils.IsPurchased(_purchase) ? 1 : 0;
    }
}
