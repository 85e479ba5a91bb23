/*
 * Shops and premium purchases: the order of shop rows, blocked rows, Mask prices, the money check,
 * the rating prompt, and paid purchases (packs granted once, consumables every time, restore).
 */
using System.Linq;
using Branovia.PotatoBaron.Game;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Shop;
using Host;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Game.Tests
{
    public class ShopTests : GameTest
    {
        /// <summary>The open shop's rows top to bottom, as their one visible button (premium rows as "prem").</summary>
        private static string[] Rows() => Player.Show().Split('\n').TakeWhile(l => !l.StartsWith("== screen"))
            .Where(l => l.StartsWith("[buy_") || l.StartsWith("[blocked_") || l.StartsWith("[owned_"))
            .Select(l => l.Contains("_prem_") ? "prem" : l.Substring(1, l.IndexOf(']') - 1)).ToArray();

        /// <summary>
        /// Shared setup: ends the tutorial, owns the tractor and the first field, sets the balance,
        /// then loads the scene so the shops reflect it.
        /// </summary>
        private static void OwnTractorAndField(long money)
        {
            SkipTutorial();
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeTractor, true);
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeField1, true);
            PlayerState.AppendMoneyCount(money);
            Load();
        }

        [Fact]
        public void RowsListUnboughtThenBlockedThenOwnedWithOffersBetween()
        {
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeHoe, true);
            OwnTractorAndField(350);
            Player.Click("btn_upgrade_shop");
            // Unbought rows come first, then blocked rows, then owned rows. The hoe bought
            // beforehand is listed last.
            Assert.Equal(new[] { "buy_HomeCan", "buy_HomeSecateurs", "buy_HomeRake", "buy_HomeWheelbarrow", "buy_HomeBags1", "buy_HomeCock",
                "blocked_HomeBags2", "blocked_HomeTable", "blocked_HomeShovel", "blocked_HomeHen", "blocked_HomeTruck", "blocked_HomeBoth",
                "blocked_HomeDogFood", "blocked_HomeMill", "blocked_HomeMillBags", "owned_HomeHoe" }, Rows());

            Player.Click("btn_field_shop");
            // In the field shop a premium offer row follows each blocked and each owned row.
            Assert.Equal(new[] { "buy_HomeSeedField1", "blocked_HomeField2", "prem", "blocked_HomeSeedField2", "prem", "blocked_HomeField3", "prem",
                "blocked_HomeSeedField3", "prem", "owned_HomeField1", "prem" }, Rows());

            // The seed-field purchase goes through. dialog_negative only dismisses the prompt that
            // follows, and the seed field moves to the owned rows. HomeField2 becomes buyable, and
            // the 350 spent on it leaves a balance of 0.
            Player.Click("buy_HomeSeedField1");
            Player.Click("dialog_negative");
            Assert.Equal(new[] { "buy_HomeField2", "blocked_HomeSeedField2", "prem", "blocked_HomeField3", "prem", "blocked_HomeSeedField3", "prem",
                "owned_HomeField1", "prem", "owned_HomeSeedField1", "prem" }, Rows());
            Player.Wait(0.6);
            Assert.Equal("0", Text("shop_money"));
        }

        [Fact]
        public void SeedFieldAsksForRatingUntilAccepted()
        {
            // 350 pays for the first seed field and the extra 1000 is enough for the second.
            OwnTractorAndField(350 + 1000);
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeField2, true);
            Player.Click("btn_field_shop");
            Player.Click("buy_HomeSeedField1");
            Assert.Equal(L("rate_dialog_title"), Text("dialog_title"));
            // Accepting the rating prompt stores 1 under CommonShopDialog_rated.
            Player.Click("dialog_positive");
            Assert.Equal(1, Get("CommonShopDialog_rated"));

            // Once that flag is set, the next seed-field purchase completes without showing the
            // prompt again.
            Player.Click("buy_HomeSeedField2");
            Assert.True(ShopUtils.IsPurchased(Purchase.HomeSeedField2));
            Assert.False(Shown("dialog_title"));
        }

        [Fact]
        public void MaskPricesAreThreeQuartersRoundedDown()
        {
            SkipTutorial();
            PremPurchaseUtils.SetPurchased(PremPurchase.Mask, true);
            // Under Mask each price is three quarters, rounded down. The 500 tractor costs 375,
            // and the 350 seed field costs 262 out of 262.5. With the 375 field, the balance
            // covers all three exactly.
            PlayerState.AppendMoneyCount(375 + 375 + 262);
            Load();

            Player.Click("btn_buy_upgrade");
            Assert.EndsWith(L("price_format", 375), Text("dialog_message"));
            Player.Click("dialog_positive");
            Player.Click("btn_field_shop");
            Assert.Contains("[buy_HomeField1] | " + L("si_home_field_1_n") + " | " + L("si_home_field_1_d") + " | 375$", Player.Show());
            Player.Click("buy_HomeField1");
            Player.Click("buy_HomeSeedField1");
            // 375 + 375 + 262 spends all 1012, so the balance ends at 0.
            Assert.Equal(0, PlayerState.GetMoneyCount());
            Assert.True(ShopUtils.IsPurchased(Purchase.HomeSeedField1));
        }

        [Fact]
        public void BuyingNeedsTheWholePrice()
        {
            SkipTutorial();
            PlayerState.AppendMoneyCount(500);
            Load();
            // The confirmation opens while the balance is 500. One coin is then taken away before
            // accepting, so the price check happens on acceptance.
            Player.Click("btn_buy_upgrade");
            PlayerState.AppendMoneyCount(-1);
            Player.Click("dialog_positive");
            Assert.Equal(L("no_enough_money"), Text("toast_text"));
            Assert.False(ShopUtils.IsPurchased(Purchase.HomeTractor));
            // The failed purchase leaves the balance at 499 and the tractor unbought.
            Assert.Equal(499, PlayerState.GetMoneyCount());

            ShopUtils.SetPurchasedOrAdd(Purchase.HomeTractor, true);
            // The balance is moved from 499 to 299, one short of the 300 hoe.
            PlayerState.AppendMoneyCount(300 - 1 - 499);
            Load();
            Player.Click("btn_upgrade_shop");
            Player.Click("buy_HomeHoe");
            Assert.False(ShopUtils.IsPurchased(Purchase.HomeHoe));
            Assert.Equal(L("no_enough_money"), Text("toast_text"));
            // One more coin makes exactly 300, the purchase goes through, and the balance ends at
            // 0.
            PlayerState.AppendMoneyCount(1);
            Player.Click("buy_HomeHoe");
            Assert.True(ShopUtils.IsPurchased(Purchase.HomeHoe));
            Assert.Equal(0, PlayerState.GetMoneyCount());
        }

        [Theory]
        [InlineData(PremPurchase.Pack1, 100_000, 50)]
        [InlineData(PremPurchase.Pack3, 1_000_000, 1000)]
        public void PackIsGrantedOnceAndConsumablesEveryTime(PremPurchase pack, long money, long fertiliser)
        {
            var sku = PremShopItemsContainer.Get(pack).Sku;
            // The billing binding is replaced with a PaidBilling that reports this pack's SKU as
            // owned.
            NPBinding.Billing = new PaidBilling { Owned = new[] { sku } };
            Player.Click("btn_prem_shop");
            // Buying twice still leaves the pack as a single owned row.
            Player.Click("buy_prem_" + pack);
            Player.Click("buy_prem_" + pack);
            Assert.Contains("[owned_prem_" + pack + "]", Player.Show());

            Player.Click("btn_player_state");
            Player.Click("btn_settings");
            Player.Click("btn_restore");
            Player.Click("dialog_positive");
            Assert.Equal(L("restore_purchases_success_toast"), Text("toast_text"));
            // After restore the money and fertiliser equal one grant of the pack. Neither the
            // second click nor the restore added more.
            Assert.Equal(money, PlayerState.GetMoneyCount());
            Assert.Equal(fertiliser, FertiliserUtils.GetCount());
            Assert.True(PremPurchaseUtils.IsPurchased(PremPurchase.NoAd) && PremPurchaseUtils.IsPurchased(PremPurchase.Mask));
            // Only Pack3 also grants GoldTractor and the HomeTractor purchase.
            Assert.Equal(pack == PremPurchase.Pack3, PremPurchaseUtils.IsPurchased(PremPurchase.GoldTractor) && ShopUtils.IsPurchased(Purchase.HomeTractor));

            Player.Click("btn_prem_shop");
            // The four Fertiliser1 purchases together add 100 on top of the pack's fertiliser, so
            // a consumable is granted on every buy.
            for (var i = 0; i < 4; i++)
                Player.Click("buy_prem_Fertiliser1");
            Assert.Equal(fertiliser + 100, FertiliserUtils.GetCount());
        }
    }
}
