/*
 * One test for each thing the game offers a player, played through the host's scenes and
 * the player's input: what the player sees and what is stored afterwards.
 */
using System;
using System.Globalization;
using System.Linq;
using AppodealAds.Unity.Api;
using Branovia.PotatoBaron.Game;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Locations.Market;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Game.Tasks.Achievements;
using Branovia.PotatoBaron.Library.Common;
using Branovia.PotatoBaron.Library.Utils;
using Facebook.Unity;
using Host;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test begins with the game already running at location_home on an empty data folder. It
    /// works only through object names, clicks, touches, drags and waits, and reads results from
    /// the screen text and the stored counters.
    /// </summary>
    public class GameplayTests : GameTest
    {
        [Fact]
        public void StartShowsBannerAndSavedCounters()
        {
            // Before anything is pressed, the game starts at home with the ad banner showing and
            // the Facebook plugin initialised.
            Assert.Equal(Location.Home, Here);
            Assert.True(Appodeal.BannerVisible);
            Assert.True(FB.IsInitialized);
            PlayerState.AppendMoneyCount(1234);
            PlayerState.AppendPotatoCount(56);
            PlayerState.AppendVegetableCount(7);
            PremPurchaseUtils.SetPurchased(PremPurchase.NoAd, true);

            // Restart starts again on the same data folder, so the three counters and the NoAd
            // flag must come back from storage. The screen shows the three values, and the banner
            // stays hidden once NoAd is owned.
            Restart();

            Assert.Equal(new[] { "1234", "56", "7" }, new[] { Text("money"), Text("potatoes"), Text("vegetables") });
            Assert.False(Appodeal.BannerVisible);
        }

        [Fact]
        public void RipeBushGivesPotatoesAndBadBushIsBlocked()
        {
            // Ago subtracts its seconds from the current ticks, so Ago(-60) stores a time 60
            // seconds in the future for both bushes.
            PotatoGrowUtils.SaveSeparateSlotInfo(PotatoSlot.HomeManual011, PotatoState.Ok073, Ago(-60));
            PotatoGrowUtils.SaveSeparateSlotInfo(PotatoSlot.HomeManual013, PotatoState.Bug091, Ago(-60));
            Load();

            // Entering the ripe bush stores 3 potatoes at once, returns the bush to Ok01 and shows
            // a flying potato.
            Player.Enter("bush_011");
            Assert.Equal(3, PlayerState.GetPotatoCount());
            Assert.Equal(PotatoState.Ok01, State("bush_011"));
            Assert.True(Shown("flying_potato"));
            // The potato counter text is checked only after 1.7 seconds of waiting, although the
            // stored count is already 3.
            Player.Wait(1.7);
            Assert.Equal("3", Text("potatoes"));

            var due = PotatoGrowUtils.GetSeparateSlotUpdateTime(PotatoSlot.HomeManual013);
            Player.Enter("bush_013");
            Assert.Equal(PotatoState.BadPressed, State("bush_013"));
            // Ticks run at 10,000,000 per second, so entering the bad bush must push its update
            // time 150,000,000 to 200,000,000 ticks later.
            var blocked = PotatoGrowUtils.GetSeparateSlotUpdateTime(PotatoSlot.HomeManual013) - due;
            Assert.InRange(blocked, 15 * TimeSpan.TicksPerSecond, 20 * TimeSpan.TicksPerSecond);
            // A second entry while the bush is BadPressed must leave the pushed time exactly where
            // it was and add no potatoes.
            Player.Enter("bush_013");
            Assert.Equal(due + blocked, PotatoGrowUtils.GetSeparateSlotUpdateTime(PotatoSlot.HomeManual013));
            Assert.Equal(3, PlayerState.GetPotatoCount());
        }

        [Fact]
        public void RipeFieldIsCollectedAndSickFieldHealed()
        {
            // The field only takes part once HomeSeedField1 is owned, so the purchase flag is set
            // before the scene is loaded.
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeSeedField1, true);
            PotatoGrowUtils.SaveFieldSlotInfo(PotatoSlot.HomeField01, PotatoState.Ok073, Ago(3600));
            Load();
            Assert.False(string.IsNullOrEmpty(Text("field_Home_1_timer")));

            // Touching the field planted an hour ago collects between 945 and 1035 potatoes and
            // sets the field back to Ok01.
            Player.Touch("field_Home_1");
            Assert.InRange(PlayerState.GetPotatoCount(), 945, 1035);
            Assert.Equal(PotatoState.Ok01, State("field_Home_1"));

            // This stores a sick Bug05 field that has already used 0.7 of its grow time.
            PotatoGrowUtils.SaveFieldSlotInfo(PotatoSlot.HomeField01, PotatoState.Bug05, Ago(0.7 * FieldSeconds));
            Load();
            Player.Click("field_Home_1_heal");
            Assert.Equal(L("heal_field_for_video_dialog_title"), Text("dialog_title"));
            Player.Click("dialog_positive");
            // The healed state is checked one frame after the dialog is accepted, as the x2 effect
            // is in EffectsStartAfterVideoAndAutocollectHarvests.
            EngineHost.Frame();
            Assert.Equal(PotatoState.Ok06, State("field_Home_1"));
            Assert.False(Shown("field_Home_1_heal"));
        }

        [Fact]
        public void FertiliserHalvesRemainingTime()
        {
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeSeedField1, true);
            FertiliserUtils.AddCount(3);
            // The field starts with 0.2 of its grow time used, so 0.8 of FieldSeconds is left
            // before fertiliser.
            PotatoGrowUtils.SaveFieldSlotInfo(PotatoSlot.HomeField01, PotatoState.Ok02, Ago(0.2 * FieldSeconds));
            Load();
            Assert.Equal("x3", Text("fertiliser_count"));

            // scale is ViewUtils.ScreenHalfHeight * 2 divided by Screen.height. Dividing the world
            // offset from the fertiliser to the field by it gives the drag distance passed to
            // Player.Drag.
            var scale = ViewUtils.ScreenHalfHeight * 2 / Screen.height;
            var delta = Find("field_Home_1").transform.position - Find("fertiliser").transform.position;
            Player.Drag("fertiliser", delta.x / scale, delta.y / scale);
            Assert.Equal(L("fertiliser_use_dialog_title"), Text("dialog_title"));
            Player.Click("dialog_positive");

            Assert.Equal(2, FertiliserUtils.GetCount());
            // left is FieldSeconds minus the seconds since the stored update time. Halving the
            // remaining 0.8 must leave 0.4 of FieldSeconds; with a grow time of 1000 s, left must
            // fall between 398 and 402.
            var left = FieldSeconds - (DateTime.UtcNow.Ticks - PotatoGrowUtils.GetFieldSlotUpdateTime(PotatoSlot.HomeField01)) / (double)TimeSpan.TicksPerSecond;
            Assert.InRange(left, 0.4 * FieldSeconds - 2, 0.4 * FieldSeconds + 2);
            // The stored count is already 2, but the x2 text is checked only after 0.6 seconds.
            Player.Wait(0.6);
            Assert.Equal("x2", Text("fertiliser_count"));

            // A ripe field takes no fertiliser.
            PotatoGrowUtils.SaveFieldSlotInfo(PotatoSlot.HomeField01, PotatoState.Ok073, Ago(FieldSeconds));
            Load();
            // For the ripe field the same drag must open no dialog and keep the count at 2.
            Player.Drag("fertiliser", delta.x / scale, delta.y / scale);
            Assert.Null(Text("dialog_title"));
            Assert.Equal(2, FertiliserUtils.GetCount());
        }

        [Fact]
        public void MarketSellsPotatoesForMoneyRoundedUp()
        {
            PlayerState.AppendPotatoCount(100);
            PlayerState.AppendVegetableCount(2);
            Load(Location.Market);
            // The stall text ends in a dollar sign, which is trimmed before the rest is parsed as
            // an invariant-culture number.
            var rate = float.Parse(Text("stall_1_rate").TrimEnd('$'), CultureInfo.InvariantCulture);
            Assert.InRange(rate, 3f, 5f);

            Player.Click("stall_1");
            // With 100 potatoes, sell_less sets the sale to 90, which leaves the 10 potatoes
            // checked below.
            Player.Click("sell_less");
            var promised = long.Parse(new string(Text("sell_result").Where(char.IsDigit).ToArray()));
            // The promised sum may sit up to 1 above 90 * rate but not below it, so fractions are
            // rounded up. At a rate of 3.25, 292.5 must be promised as 293.
            Assert.InRange(promised, 90 * rate - 1e-3, 90 * rate + 1);
            Player.Click("sell_accept");
            Assert.Equal(10, PlayerState.GetPotatoCount());
            Assert.Equal(promised, PlayerState.GetMoneyCount());

            Player.Click("stall_vegetables");
            Assert.Equal(L("locked_toast"), Text("toast_text"));
            // Vegetables stay locked until task 09_03 is completed. After that, selling the 2
            // vegetables adds 1000 to the money already earned.
            TaskUtils.SetTaskCompleted(Task.Task_09_03_PotatoSold, true);
            Player.Click("stall_vegetables");
            Player.Click("sell_accept");
            Assert.Equal(promised + 1000, PlayerState.GetMoneyCount());
            Assert.Equal(0, PlayerState.GetVegetableCount());
        }

        [Fact]
        public void ShopsBuyForMoneyAndExplainRefusals()
        {
            SkipTutorial();
            PlayerState.AppendMoneyCount(600);
            Load();

            Player.Click("btn_buy_upgrade");
            Assert.Equal(L("si_home_tractor_n"), Text("dialog_title"));
            // Starting from 600, the tractor leaves 100, so it costs 500, and its upgrade button
            // is then hidden.
            Player.Click("dialog_positive");
            Assert.Equal(100, PlayerState.GetMoneyCount());
            Assert.True(ShopUtils.IsPurchased(Purchase.HomeTractor));
            Assert.False(Shown("btn_buy_upgrade"));

            Player.Click("btn_field_shop");
            Player.Click("buy_HomeField1");
            Assert.Equal(L("no_enough_money"), Text("toast_text"));
            // The seed field stays blocked, and its dialog names field 1 as the thing to buy
            // first.
            Player.Click("blocked_HomeSeedField1");
            Assert.Equal(L("shop_dialog_blocked_message", L("si_home_field_1_n")), Text("dialog_message"));
            Player.Click("dialog_neutral");

            PlayerState.AppendMoneyCount(400);
            // With 100 plus 400, buying field 1 leaves 0, so the field also costs 500.
            Player.Click("buy_HomeField1");
            Assert.Equal(0, PlayerState.GetMoneyCount());
            Assert.True(ShopUtils.IsPurchased(Purchase.HomeField1));
            // The text returned by Player.Show must contain the owned_HomeField1 name in brackets.
            Assert.Contains("[owned_HomeField1]", Player.Show());
        }

        [Fact]
        public void PremiumPurchaseAnswersUnpaidUnlessPaid()
        {
            Player.Click("btn_prem_shop");
            Player.Click("buy_prem_Money1");
            Assert.True(Shown("single_prem_dialog"));
            // The second click reaches the dialog's button of the same name, because Find takes
            // the last active match. With the base test billing, the dialog closes and no money is
            // added.
            Player.Click("buy_prem_Money1");
            Assert.False(Shown("single_prem_dialog"));
            Assert.Equal(0, PlayerState.GetMoneyCount());

            // From here every purchase ends PURCHASED, so the same two clicks add 100,000.
            NPBinding.Billing = new PaidBilling();
            Player.Click("buy_prem_Money1");
            Player.Click("buy_prem_Money1");
            Assert.Equal(100_000, PlayerState.GetMoneyCount());
            Assert.Equal(L("prem_shop_dialog_success_toast"), Text("toast_text"));
            Player.Click("prem_shop_close");
            Player.Wait(0.6);
            Assert.Equal("100000", Text("money"));

            Player.Click("btn_special_offer");
            Player.Click("buy_prem_Pack1");
            Assert.True(PremPurchaseUtils.IsPurchased(PremPurchase.Pack1));
            Assert.True(PremPurchaseUtils.IsPurchased(PremPurchase.NoAd));
            Assert.False(Appodeal.BannerVisible);
            // 100,000 from Money1 plus 100,000 from Pack1 gives 200,000; the pack also grants
            // NoAd, which hides the banner.
            Assert.Equal(200_000, PlayerState.GetMoneyCount());
            Load();
            Assert.False(Shown("btn_special_offer"));
        }

        [Fact]
        public void LocationListChangesSceneUnlessLocked()
        {
            // Before the tutorial is skipped, the market is locked and the scene stays Home.
            Player.Click("btn_locations");
            Player.Click("go_market");
            Assert.Equal(L("locked_toast"), Text("toast_text"));
            Assert.Equal(Location.Home, Here);

            SkipTutorial();
            Player.Click("go_syberia");
            Assert.Equal(L("location_locked_by_money_toast"), Text("toast_text"));
            Player.Click("go_market");
            Assert.Equal(Location.Market, Here);
            Assert.NotNull(The<MarketLocationController>());
        }

        [Fact]
        public void PlayerStateShowsYieldAndOpensServicesShopAndSettings()
        {
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeSeedField1, true);
            Load();
            Player.Click("btn_player_state");
            // With seed field 1 owned, the home line shows a yield of 450, while the forest line
            // shows 0.
            Assert.Equal(L("player_state_home_stats", 450), Text("state_home"));
            Assert.Equal(L("player_state_forest_stats", 0), Text("state_forest"));

            Player.Click("btn_achievements");
            Player.Click("btn_leaderboard");
            Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
            Assert.False(Shown("toast_text"));

            // Opening the premium shop from the player state dialog also closes that dialog.
            Player.Click("state_prem_shop");
            Assert.True(Shown("prem_shop_dialog"));
            Assert.False(Shown("player_state_dialog"));
            Player.Click("btn_player_state");
            Player.Click("btn_settings");
            Assert.True(Shown("settings_dialog"));
        }

        [Fact]
        public void SettingsKeepSoundSwitchLanguageAndReset()
        {
            PlayerState.AppendMoneyCount(70);
            Player.Click("btn_player_state");
            Player.Click("btn_settings");
            // A single sound button turns off both the sound player and the music player.
            Player.Click("btn_sound");
            Assert.False(Context.SoundPlayer.IsEnabled());
            Assert.False(Context.MusicPlayer.IsEnabled());

            var english = Text("task_text");
            Player.Click("btn_language");
            Assert.Equal("ru", Context.LocaleHelper.GetCurrentLocaleKey());
            Assert.NotEqual(english, Text("task_text"));
            Assert.Equal(L("task_00_greeting"), Text("task_text"));

            Player.Click("btn_sign_in");
            Assert.True(Shown("btn_sign_out"));
            Player.Click("btn_sign_out");
            Assert.False(NPBinding.GameServices.LocalUser.IsAuthenticated);
            Assert.True(Shown("btn_sign_in"));
            // Reset clears the money from 70 to 0, but the sound, language and tutorial checks
            // after Restart show those settings survive it.
            Player.Click("btn_reset");
            Player.Click("dialog_positive");
            Assert.Equal(0, PlayerState.GetMoneyCount());
            Assert.Equal(L("reset_completed_toast"), Text("toast_text"));

            Restart();
            Assert.False(Context.SoundPlayer.IsEnabled());
            Assert.Equal(L("task_00_greeting"), Text("task_text"));
            Assert.Equal("ru", Context.LocaleHelper.GetCurrentLocaleKey());
        }

        [Fact]
        public void TutorialShowsAdvancesAndSkips()
        {
            Assert.Equal(L("task_00_greeting"), Text("task_text"));
            // Pressing ok completes the greeting task and moves the text on to the menu buttons
            // task.
            Player.Click("task_ok");
            Assert.True(TaskUtils.IsTaskCompleted(Task.Task_00_Greeting));
            Assert.Equal(L("task_01_menu_buttons"), Text("task_text"));

            Player.Click("task_skip");
            Assert.Equal(L("task_skip_dialog_title"), Text("dialog_title"));
            // Accepting the skip marks the last task, Task_24_Final, as completed, and the task
            // text stays hidden after a reload too.
            Player.Click("dialog_positive");
            Assert.True(TaskUtils.IsTaskCompleted(Task.Task_24_Final));
            Assert.False(Shown("task_text"));
            Load();
            Assert.False(Shown("task_text"));
        }

        [Fact]
        public void AchievementGivesBonusAndShowsPanel()
        {
            SkipTutorial();
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeTractor, true);
            PlayerState.AppendMoneyCount(300);
            Load();
            Player.Click("btn_upgrade_shop");
            // Buying the hoe with the tractor owned completes HomeBuyUpgrade, adds 1 vegetable as
            // its bonus and shows the achievement panel.
            Player.Click("buy_HomeHoe");

            Assert.True(AchievementUtils.IsCompleted(Achievement.HomeBuyUpgrade));
            Assert.Equal(1, PlayerState.GetVegetableCount());
            Assert.Equal(L("achievement_home_buy_upgrade"), Text("achievement_text"));
            Player.Click("achievement_ok");
            Assert.False(Shown("achievement_text"));
        }

        [Fact]
        public void EffectsStartAfterVideoAndAutocollectHarvests()
        {
            Player.Touch("effect_x2");
            // Touching the effect only puts it into Waiting and opens the video dialog. It becomes
            // Active, on screen and in storage, one frame after the dialog is accepted.
            Assert.Equal(EffectViewState.Waiting, Effect("effect_x2"));
            Assert.Equal(L("watch_video_for_x2_dialog_title"), Text("dialog_title"));
            Player.Click("dialog_positive");
            EngineHost.Frame();
            Assert.Equal(EffectViewState.Active, Effect("effect_x2"));
            Assert.Equal(EffectState.Active, EffectUtils.GetState(EffectType.X2));

            // With NoAd owned, autocollect is Active right after the touch, with no dialog to
            // accept. It harvests bush_011 at once: the count reaches 4 and the bush is back to
            // Ok01.
            PremPurchaseUtils.SetPurchased(PremPurchase.NoAd, true);
            PotatoGrowUtils.SaveSeparateSlotInfo(PotatoSlot.HomeManual011, PotatoState.Ok072, Ago(0));
            Load();
            Player.Touch("effect_autocollect");
            Assert.Equal(EffectViewState.Active, Effect("effect_autocollect"));
            Assert.Equal(4, PlayerState.GetPotatoCount());
            Assert.Equal(PotatoState.Ok01, State("bush_011"));
        }

        [Fact]
        public void AbsenceOfTwoDaysIsFined()
        {
            SkipTutorial();
            PlayerState.AppendMoneyCount(1000);
            // The activity time is written inside beforeFirstFrame, so the started game reads a
            // time three days old (3 * 86400 seconds) before its first frame.
            Restart(() => Set("PContext_game_activity_time", Ago(3 * 86400)));
            Frames(2);

            // Two frames later, 1000 has become 950 and the fine dialog is open, while the money
            // text is checked only after 0.6 seconds.
            Assert.Equal(950, PlayerState.GetMoneyCount());
            Assert.Equal(L("social_parasite_fine_dialog_title"), Text("dialog_title"));
            Player.Wait(0.6);
            Assert.Equal("950", Text("money"));

            // A session that began three days ago ends with its last play time written on quit.
            Set("PContext_game_activity_time", Ago(3 * 86400));
            Restart();
            Frames(2);
            // The money stays 950, so no second fine is taken.
            Assert.Equal(950, PlayerState.GetMoneyCount());
        }

        [Fact]
        public void BackClosesTopDialogThenQuits()
        {
            Player.Click("btn_player_state");
            Player.Click("btn_settings");
            // The first Back closes the settings dialog without asking to quit.
            Player.Back();
            Assert.False(Shown("settings_dialog"));
            Assert.False(EngineHost.QuitRequested);
            // The next Back sets EngineHost.QuitRequested.
            Player.Back();
            Assert.True(EngineHost.QuitRequested);
        }
    }
}
