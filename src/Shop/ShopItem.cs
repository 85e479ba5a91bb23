/*
 * Base for shop entries: it keeps localization keys, icon name and folder, and two price parts.
 * Price is their sum, and Purchased and Blocked default to false; subclasses override these to
 * read their own ownership and dependency state.
 */
namespace Branovia.PotatoBaron.Shop {
    public abstract class ShopItem {
        private readonly long _price1;
        private readonly long _price2;

        public ShopItem(string nameKey, string descriptionKey, string iconName, string iconFolder, long price1, long price2) {
            IconName = iconName;
            IconFolder = iconFolder;
            NameKey = nameKey;
            DescriptionKey = descriptionKey;
            _price1 = price1;
            _price2 = price2;
        }

        public string NameKey { get; private set; }
        public string DescriptionKey { get; private set; }
        public string IconName { get; private set; }
        public string IconFolder { get; private set; }
        /// <summary>
        /// Sums both parts, e.g. 499 + 0 = 499; subclasses such as UpgradeShopItem discount this
        /// result.
        /// </summary>
        public virtual long Price => _price1 + _price2;
        public virtual bool Purchased => false;
        public virtual bool Blocked => false;
    }
}
