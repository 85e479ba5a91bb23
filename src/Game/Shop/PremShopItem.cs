/*
 * Describes one premium store item: its localization keys, its small, big and description icon
 * keys, its PremPurchase value and store SKU. Small icons always come from the private IconsFolder
 * passed to the base class, while the big and description folders are public for callers to
 * combine with the keys. Purchased reads the ownership flag live, so fertiliser and money items,
 * which ApplyPurchase never flags, show as not purchased after buying.
 */
using Branovia.PotatoBaron.Shop;

namespace Branovia.PotatoBaron.Game.Shop {
    public class PremShopItem : ShopItem {
        private const string IconsFolder = "CommonShopItems/prem";
        public const string BigIconsFolder = "CommonShopItems/big_prem";
        public const string DescriptionIconsFolder = "CommonShopItems/description_prem";

        private readonly string _bigIconKey;
        private readonly string _descriptionIconKey;
        private readonly PremPurchase _purchase;
        private readonly string _sku;

        /// <summary>
        /// Price is priceCents1 + priceCents2 through the base class, e.g. 499 + 0 = 499.
        /// </summary>
        public PremShopItem(string nameKey, string descriptionKey, string iconKey, string bigIconKey,
            string descriptionIconKey, long priceCents1, long priceCents2, PremPurchase purchase, string sku) : base(nameKey,
            descriptionKey, iconKey, IconsFolder, priceCents1, priceCents2) {
            _bigIconKey = bigIconKey;
            _descriptionIconKey = descriptionIconKey;
            _purchase = purchase;
            _sku = sku;
        }

        public string BigIconKey => _bigIconKey;
        public string DescriptionIconKey => _descriptionIconKey;
        public override bool Purchased => PremPurchaseUtils.IsPurchased(_purchase);
        public PremPurchase Purchase => _purchase;
        public string Sku => _sku;
    }
}
