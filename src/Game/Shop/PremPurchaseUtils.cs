/*
 * Turns a premium store purchase, given by SKU or by PremPurchase value, into its in-game effect
 * and records ownership as a 1/0 long in DataHelper storage. Ownership items only set a flag, some
 * with an immediate side effect such as hiding the banner or activating autocollect. Fertiliser
 * and money grants set no flag and add their amount on every call. Packs call ApplyPurchase
 * recursively for their parts, but grant their fertiliser and money only while the pack's own flag
 * is still unset, then set it.
 */
using System;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Locations;
using static Branovia.PotatoBaron.Library.Common.Context;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Shop {
    public static class PremPurchaseUtils {
        /// <summary>
        /// Prefixed to the enum value's name to form the storage key, e.g. PremPurchase.NoAd is
        /// stored under "PremPurchaseUtils_purchased_NoAd".
        /// </summary>
        private const string PurchasedPrefPrefix = "PremPurchaseUtils_purchased_";

        /// <summary>
        /// Resolves the SKU through PremShopItemsContainer.Get(string), which uses First, so a SKU
        /// with no matching item throws InvalidOperationException before any effect is applied.
        /// </summary>
        public static void ApplyPurchase(string sku) {
            ApplyPurchase(PremShopItemsContainer.Get(sku).Purchase);
        }

        /// <summary>
        /// Setting a flag again just rewrites 1, so repeating an ownership item leaves the same
        /// state; only the unflagged fertiliser and money cases accumulate.
        /// </summary>
        public static void ApplyPurchase(PremPurchase purchase) {
            switch (purchase) {
                case PremPurchase.NoAd:
                    SetPurchased(PremPurchase.NoAd, true);
                    // The flag alone does not remove a banner already on screen, so it is hidden
                    // here as well.
                    AdsHelper.SetBannerVisible(false);
                    break;
                case PremPurchase.GoldPass:
                    SetPurchased(PremPurchase.GoldPass, true);
                    break;
                case PremPurchase.Prem:
                    SetPurchased(PremPurchase.Prem, true);
                    break;
                case PremPurchase.GoldTractor:
                    SetPurchased(PremPurchase.GoldTractor, true);
                    // Also marks the matching regular upgrades as owned in ShopUtils, so the
                    // upgrade shop treats them as bought.
                    ShopUtils.SetPurchasedOrAdd(Purchase.HomeTractor, true);
                    ShopUtils.SetPurchasedOrAdd(Purchase.GoldTracktor, true);
                    // Needs both controllers to be present in the loaded scene, since
                    // FindObjectOfType returns null when none is found.
                    UnityEngine.Object.FindObjectOfType<ManualSlotGroupController>().OnAutocollectActivated();
                    UnityEngine.Object.FindObjectOfType<GrowPotatoController>().OnAutocollectActivated();
                    break;
                case PremPurchase.GoldDrone:
                    SetPurchased(PremPurchase.GoldDrone, true);
                    ShopUtils.SetPurchasedOrAdd(Purchase.ForestDrone2, true);
                    ShopUtils.SetPurchasedOrAdd(Purchase.GoldDrone, true);
                    UnityEngine.Object.FindObjectOfType<GrowPotatoController>().OnAutocollectActivated();
                    break;
                case PremPurchase.Fertiliser1:
                    // No ownership flag is set, so each call adds another 50, 250 or 1000.
                    FertiliserUtils.AddCount(50);
                    break;
                case PremPurchase.Fertiliser2:
                    FertiliserUtils.AddCount(250);
                    break;
                case PremPurchase.Fertiliser3:
                    FertiliserUtils.AddCount(1000);
                    break;
                case PremPurchase.Money1:
                    AddMoneyCount(100_000);
                    break;
                case PremPurchase.Money2:
                    AddMoneyCount(250_000);
                    break;
                case PremPurchase.Money3:
                    AddMoneyCount(1_000_000);
                    break;
                case PremPurchase.Mask:
                    SetPurchased(PremPurchase.Mask, true);
                    break;
                // NoAd and Mask are reapplied every time, but the bonus runs only once: the first
                // call grants 50 fertiliser and 100,000 money and then sets the Pack1 flag, so a
                // second call grants nothing extra.
                case PremPurchase.Pack1:
                    ApplyPurchase(PremPurchase.NoAd);
                    ApplyPurchase(PremPurchase.Mask);
                    if (!IsPurchased(PremPurchase.Pack1)) {
                        ApplyPurchase(PremPurchase.Fertiliser1);
                        ApplyPurchase(PremPurchase.Money1);
                        SetPurchased(PremPurchase.Pack1, true);
                    }
                    break;
                case PremPurchase.Pack2:
                    ApplyPurchase(PremPurchase.NoAd);
                    ApplyPurchase(PremPurchase.Mask);
                    ApplyPurchase(PremPurchase.GoldPass);
                    ApplyPurchase(PremPurchase.Prem);
                    if (!IsPurchased(PremPurchase.Pack2)) {
                        ApplyPurchase(PremPurchase.Fertiliser2);
                        ApplyPurchase(PremPurchase.Money2);
                        SetPurchased(PremPurchase.Pack2, true);
                    }
                    break;
                case PremPurchase.Pack3:
                    ApplyPurchase(PremPurchase.NoAd);
                    ApplyPurchase(PremPurchase.Mask);
                    // GoldTractor and GoldDrone each call
                    // GrowPotatoController.OnAutocollectActivated, so one Pack3 application
                    // triggers it twice.
                    ApplyPurchase(PremPurchase.GoldTractor);
                    ApplyPurchase(PremPurchase.GoldDrone);
                    ApplyPurchase(PremPurchase.Prem);
                    ApplyPurchase(PremPurchase.GoldPass);
                    if (!IsPurchased(PremPurchase.Pack3)) {
                        ApplyPurchase(PremPurchase.Fertiliser3);
                        ApplyPurchase(PremPurchase.Money3);
                        SetPurchased(PremPurchase.Pack3, true);
                    }
                    break;
                default:
                    // Reached by any enum value without a case above.
                    throw new ArgumentOutOfRangeException("purchase", purchase, null);
            }
        }

        /// <summary>
        /// Leaderboard score is sent only when the value returned by AppendMoneyCount exceeds 1000;
        /// LocationUtils.UpdateLockState runs after every money grant regardless.
        /// </summary>
        private static void AddMoneyCount(long count) {
            var money = PlayerState.AppendMoneyCount(count);
            if (money > 1000) {
                ServicesHelper.SendScore(PConstants.LeaderboardMoney, money);
            }
            LocationUtils.UpdateLockState();
        }

        /// <summary>
        /// Any stored value above zero counts as purchased.
        /// </summary>
        public static bool IsPurchased(PremPurchase purchase) {
            return DataHelper.GetLong(PurchasedPrefPrefix + purchase) > 0;
        }

        /// <summary>
        /// Passing false stores 0, which IsPurchased reads as not purchased.
        /// </summary>
        public static void SetPurchased(PremPurchase purchase, bool purchased) {
            DataHelper.SetLong(PurchasedPrefPrefix + purchase, purchased ? 1 : 0);
        }
    }
}
