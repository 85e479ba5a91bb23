/*
 * Stores how often each Purchase was bought as a long in Context.DataHelper and answers whether an
 * item is bought. Overloads for shop items, potato slots and locations first resolve a Purchase,
 * then use the same key as SetPurchasedOrAdd.
 */
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Library.Common;
using Branovia.PotatoBaron.Library.Data;

namespace Branovia.PotatoBaron.Game.Shop
{
    public static class ShopUtils
    {
        /// <summary>
        /// Joining a string and an enum uses the member name, giving keys like
        /// ShopUtils_purchased_HomeTractor. Renaming a Purchase member or this prefix leaves
        /// earlier saved values unread.
        /// </summary>
        private const string PurchasedPrefPrefix = "ShopUtils_purchased_";

        public static bool IsPurchased(UpgradeShopItem shopItem)
        {
            return IsPurchased(shopItem.Purchase);
        }

        public static bool IsPurchased(PotatoSlot slot)
        {
            var item = PotatoSlotItemsContainer.Get(slot);
            // A slot with no registered item counts as purchased.
            return item == null || IsPurchased(item.Purchase);
        }

        public static bool IsPurchased(Location location)
        {
            var item = LocationItemsContainer.Get(location);
            return item == null || IsPurchased(item.Purchase);
        }

        public static bool IsPurchased(Purchase purchase)
        {
            // Purchase.None is treated as bought without reading storage. For any other value, a
            // stored count above zero means bought.
            return purchase == Purchase.None ||  Context.DataHelper.GetLong(PurchasedPrefPrefix + purchase) > 0;
        }

        public static long GetPurchaseCount(Purchase purchase)
        {
            return Context.DataHelper.GetLong(PurchasedPrefPrefix + purchase);
        }

        public static void SetPurchasedOrAdd(UpgradeShopItem shopItem, bool purchased)
        {
            SetPurchasedOrAdd(shopItem.Purchase, purchased);
        }

        public static void SetPurchasedOrAdd(Purchase purchase, bool purchased)
        {
            // True calls AppendLong with 1 rather than setting a flag. False writes 0, which
            // IsPurchased reads as not bought.
            if (purchased)
            {
                Context.DataHelper.AppendLong(PurchasedPrefPrefix + purchase, 1);
            }
            else
            {
                Context.DataHelper.SetLong(PurchasedPrefPrefix + purchase, 0);
            }
        }
    }
}
