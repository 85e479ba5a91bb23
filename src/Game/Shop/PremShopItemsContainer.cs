/*
 * Holds the fixed table of premium store items keyed by PremPurchase and offers lookups by enum,
 * by SKU and by a sequence of enums. PremPurchaseUtils resolves SKUs here, and the item list shown
 * in the shop comes from these lookups. Lookups differ on misses: by enum returns null, by SKU
 * throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace Branovia.PotatoBaron.Game.Shop {
    public static class PremShopItemsContainer {
        /// <summary>
        /// Each entry's key must equal the purchase passed to its item, so Get(purchase).Purchase
        /// returns the same value; SKUs must be distinct, since lookup by SKU returns the first
        /// match. The first price argument holds the whole price and the second is 0 here, e.g.
        /// Pack3 costs 3299 + 0.
        /// </summary>
        private static readonly Dictionary<PremPurchase, PremShopItem> Items =
            new Dictionary<PremPurchase, PremShopItem> {
                {
                    PremPurchase.NoAd,
                    new PremShopItem("no_ad_name", "no_ad_description", "033", "prem1", "info_prem1", 99, 0,
                        PremPurchase.NoAd, "potato_baron_no_ad")
                }, {
                    PremPurchase.GoldPass,
                    new PremShopItem("gold_pass_name", "gold_pass_description", "034", "prem2", "info_prem2", 499, 0,
                        PremPurchase.GoldPass, "potato_baron_gold_pass")
                }, {
                    PremPurchase.Prem,
                    new PremShopItem("prem_name", "prem_description", "035", "prem3", "info_prem3", 599, 0,
                        PremPurchase.Prem, "potato_baron_prem")
                }, {
                    PremPurchase.GoldTractor,
                    new PremShopItem("gold_tractor_name", "gold_tractor_description", "036", "prem4", "info_prem4", 999,
                        0, PremPurchase.GoldTractor, "potato_baron_gold_tractor")
                }, {
                    PremPurchase.GoldDrone,
                    new PremShopItem("gold_drone_name", "gold_drone_description", "040", "prem5", "info_prem5", 799, 0,
                        PremPurchase.GoldDrone, "potato_baron_gold_drone")
                }, {
                    PremPurchase.Fertiliser1,
                    new PremShopItem("fertiliser_1_name", "fertiliser_1_description", "039", "prem6", "info_prem6", 99,
                        0, PremPurchase.Fertiliser1, "potato_baron_fertiliser_1")
                }, {
                    PremPurchase.Fertiliser2,
                    new PremShopItem("fertiliser_2_name", "fertiliser_2_description", "037", "prem7", "info_prem7", 399,
                        0, PremPurchase.Fertiliser2, "potato_baron_fertiliser_2")
                }, {
                    PremPurchase.Fertiliser3,
                    new PremShopItem("fertiliser_3_name", "fertiliser_3_description", "038", "prem8", "info_prem8",
                        1499, 0, PremPurchase.Fertiliser3, "potato_baron_fertiliser_3")
                }, {
                    PremPurchase.Money1,
                    new PremShopItem("money_1_name", "money_1_description", "042", "prem9", "info_prem9", 99, 0,
                        PremPurchase.Money1, "potato_baron_money_1")
                }, {
                    PremPurchase.Money2,
                    new PremShopItem("money_2_name", "money_2_description", "043", "prem10", "info_prem10", 199, 0,
                        PremPurchase.Money2, "potato_baron_money_2")
                }, {
                    PremPurchase.Money3,
                    new PremShopItem("money_3_name", "money_3_description", "044", "prem11", "info_prem11", 699, 0,
                        PremPurchase.Money3, "potato_baron_money_3")
                }, {
                    PremPurchase.Mask,
                    new PremShopItem("mask_name", "mask_description", "041", "prem12", "info_prem12", 299, 0,
                        PremPurchase.Mask, "potato_baron_mask")
                }, {
                    PremPurchase.Pack1,
                    new PremShopItem("pack_1_name", "pack_1_description", "222", "prem13", "info_prem13", 499, 0,
                        PremPurchase.Pack1, "potato_baron_pack_1")
                }, {
                    PremPurchase.Pack2,
                    new PremShopItem("pack_2_name", "pack_2_description", "333", "prem14", "info_prem14", 1499, 0,
                        PremPurchase.Pack2, "potato_baron_pack_2")
                }, {
                    PremPurchase.Pack3,
                    new PremShopItem("pack_3_name", "pack_3_description", "111", "prem15", "info_prem15", 3299, 0,
                        PremPurchase.Pack3, "potato_baron_pack_3")
                }
            };

        /// <summary>
        /// Builds a new list on each call, so callers may modify it without touching the table.
        /// </summary>
        public static List<PremShopItem> GetAll() {
            return Items.Values.ToList();
        }

        public static PremShopItem Get(PremPurchase purchase) {
            // Returns null for a purchase with no entry.
            return Items.ContainsKey(purchase) ? Items[purchase] : null;
        }

        public static PremShopItem Get(string sku) {
            // Uses string.Equals, so matching is exact and case-sensitive; an unmatched SKU throws
            // InvalidOperationException.
            return Items.Values.First(item => item.Sku.Equals(sku));
        }

        /// <summary>
        /// Output follows input order and length; a purchase with no entry adds a null element
        /// rather than being skipped.
        /// </summary>
        public static List<PremShopItem> Get(IEnumerable<PremPurchase> purchases) {
            var result = new List<PremShopItem>();
            foreach (var purchase in purchases) {
                result.Add(Get(purchase));
            }
            return result;
        }
    }
}
