/*
 * The tutorial and the achievements: the task chosen for each location and what skipping ends,
 * steps that advance on game events (the bad-field hint included), achievement thresholds and
 * bonuses, and panels shown one at a time.
 */
using System.Linq;
using Branovia.PotatoBaron.Game;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Game.Tasks.Achievements;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TaskAndAchievementTests : GameTest
    {
        /// <summary>
        /// Counts active objects named achievement_text, which is the number of achievement panels
        /// on screen.
        /// </summary>
        private static int Panels => EngineHost.SceneObjects.Count(o => o.activeInHierarchy && o.name == "achievement_text");

        /// <summary>
        /// Saves a bush in Ok073 with a time one minute ahead, so Load leaves it ripe and entering
        /// it harvests 3 potatoes.
        /// </summary>
        private static void RipeBush(PotatoSlot slot = PotatoSlot.HomeManual011) => PotatoGrowUtils.SaveSeparateSlotInfo(slot, PotatoState.Ok073, Ago(-60));

        [Theory]
        [InlineData(Location.Home, "task_00_greeting", false)]
        [InlineData(Location.Market, "task_open_locations_list", false)]
        [InlineData(Location.Forest, "task_15_forest_info", true)]
        [InlineData(Location.Syberia, "task_16_syberia_info", true)]
        [InlineData(Location.Mars, "task_17_mars_info", true)]
        public void EachLocationShowsItsThreadsTaskAndSkipEndsOnlyTheMainThread(Location location, string key, bool keptAfterSkip)
        {
            Load(location);
            Assert.Equal(L(key), Text("task_text"));
            SkipTutorial();
            Load(location);
            // After skipping, Home and Market show no task text, which is null. Forest, Syberia
            // and Mars keep their info task.
            Assert.Equal(keptAfterSkip ? L(key) : null, Text("task_text"));
        }

        [Fact]
        public void StepsAdvanceOnHarvestEvents()
        {
            foreach (var task in new[] { Task.Task_00_Greeting, Task.Task_01_MenuButtons, Task.Task_01_01_MenuClick, Task.Task_01_05_MenuInfo })
                TaskUtils.SetTaskCompleted(task, true);
            // 48 potatoes plus the 3 from the ripe bush make 51, which crosses the 50 the collect
            // task asks for.
            PlayerState.AppendPotatoCount(48);
            RipeBush();
            Load();
            Assert.Equal(L("task_02_main_field_collect_50"), Text("task_text"));

            Player.Enter("bush_011");
            Assert.Equal(L("task_02_01_main_field_collect_50_completed"), Text("task_text"));
            Player.Click("task_ok");
            // Confirming moves on to the vegetable task, and an eggplant is placed at bush_024 for
            // it.
            Assert.Equal(L("task_03_vegetable_collect"), Text("task_text"));
            Assert.Equal(PotatoState.VegetableEggplant, State("bush_024"));

            Player.Enter("bush_024");
            // The wait gives the completion time to register. Money stays 0 because collecting
            // sells nothing.
            Player.Wait(1.5);
            Assert.True(TaskUtils.IsTaskCompleted(Task.Task_03_VegetableCollect));
            Assert.Equal(L("task_03_vegetable_collect_completed"), Text("task_text"));
            Assert.Equal(0, PlayerState.GetMoneyCount());
        }

        [Fact]
        public void ClosingThePathDialogWithTheBackKeyShowsTheTaskAgain()
        {
            // Tasks are compared by enum order, so this completes every main-thread task before
            // Task_10.
            foreach (var task in TaskItem.MainThread.Keys.Where(t => t < Task.Task_10_OpenSellVegetable))
                TaskUtils.SetTaskCompleted(task, true);
            Load(Location.Market);
            // Two OK taps reach the path dialog. The back key closes it and the Task_10 text is
            // shown again.
            Player.Click("task_ok");
            Player.Click("task_ok");
            Assert.True(Shown("task_path_dialog"));
            Player.Back();
            Assert.False(Shown("task_path_dialog"));
            Assert.Equal(L("task_10_open_sell_vegetable"), Text("task_text"));
        }

        [Fact]
        public void FieldFallingSickAfterTheTutorialShowsTheHintWhoseTapHeals()
        {
            foreach (var task in TaskItem.MainThread.Keys.Where(t => t < Task.Task_25_WaitBadField))
                TaskUtils.SetTaskCompleted(task, true);
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeSeedField1, true);
            // The field steps on from Ok04 in play, falling sick one time in four.
            var tries = 0;
            do
            {
                // Each try saves the field in Ok04 just 0.1 s short of 0.68 of a period, so the
                // next step falls due during the 0.2 s wait and not on Load.
                PotatoGrowUtils.SaveFieldSlotInfo(PotatoSlot.HomeField01, PotatoState.Ok04, Ago(0.68 * FieldSeconds - 0.1));
                Load();
                Player.Wait(0.2);
            } while (State("field_Home_1") != PotatoState.Bug05 && ++tries < 100);
            Assert.Equal(L("task_25_02_bad_field_info"), Text("task_text"));

            // Tapping the hint offers healing for a video. Accepting heals the field to Ok06 after
            // one frame and moves the task on.
            Player.Click("task_ok");
            Assert.Equal(L("heal_field_for_video_dialog_title"), Text("dialog_title"));
            Player.Click("dialog_positive");
            EngineHost.Frame();
            Assert.Equal(PotatoState.Ok06, State("field_Home_1"));
            Assert.Equal(L("task_25_04_bad_field_healed"), Text("task_text"));
        }

        [Theory]
        [InlineData(9_997, false)]
        [InlineData(9_998, true)]
        public void HarvestAchievementNeedsMoreThanItsThreshold(long collectedBefore, bool granted)
        {
            SkipTutorial();
            Set("AchievementsController_collect_potato_count_Home", collectedBefore);
            RipeBush();
            Load();
            Player.Enter("bush_011");
            Assert.Equal(granted, AchievementUtils.IsCompleted(Achievement.HomeCollect10KPotato));
            Assert.Equal(granted ? 10 : 0, FertiliserUtils.GetCount());
            Assert.Equal(granted ? 1 : 0, PlayerState.GetVegetableCount());
            Assert.Equal(granted ? 1 : 0, Panels);
        }

        [Fact]
        public void HomeHarvestPastOneHundredThousandGrantsItsAchievement()
        {
            SkipTutorial();
            AchievementUtils.SetCompleted(Achievement.HomeCollect10KPotato, true);
            // 99_998 plus 3 is 100_001, which passes 100_000. The 10K achievement is marked done
            // first.
            Set("AchievementsController_collect_potato_count_Home", 99_998);
            RipeBush();
            Load();
            Player.Enter("bush_011");
            Assert.True(AchievementUtils.IsCompleted(Achievement.HomeCollect100KPotato));
        }

        [Fact]
        public void TwoAchievementsAtOnceShowOnePanelAfterTheOther()
        {
            SkipTutorial();
            // One harvest takes both the Home counter to 10_001 and the None counter to 100_001.
            // Two grants of 10 give 20 fertiliser.
            Set("AchievementsController_collect_potato_count_Home", 9_998);
            Set("AchievementsController_collect_potato_count_None", 99_998);
            RipeBush();
            Load();
            Player.Enter("bush_011");
            Assert.Equal(20, FertiliserUtils.GetCount());
            // Only one panel is up at a time. Each OK replaces it with the next, and after the
            // last none remain.
            Assert.Equal(1, Panels);
            Assert.Equal(L("achievement_home_collect_10k_potato"), Text("achievement_text"));
            Player.Click("achievement_ok");
            Assert.Equal(1, Panels);
            Assert.Equal(L("achievement_all_collect_100k_potato"), Text("achievement_text"));
            Player.Click("achievement_ok");
            Assert.Equal(0, Panels);
            Player.Wait(0.6);
            // Each achievement added one vegetable, so the label shows 2 once it updates.
            Assert.Equal("2", Text("vegetables"));
        }

        [Fact]
        public void AchievementEarnedWhileAPanelIsOpenWaitsForIt()
        {
            SkipTutorial();
            Set("AchievementsController_collect_potato_count_Home", 9_998);
            Set("AchievementsController_collect_potato_count_None", 99_998);
            RipeBush();
            RipeBush(PotatoSlot.HomeManual013);
            Load();
            Player.Enter("bush_011");
            // The second harvest earns its achievement while the first panel is still open, and
            // that achievement waits instead of adding a second panel.
            Player.Enter("bush_013");
            Assert.Equal(1, Panels);
        }

        [Fact]
        public void SellingAtAllThreeStallsGrantsItsAchievement()
        {
            SkipTutorial();
            Load(Location.Market);
            foreach (var stall in new[] { "stall_1", "stall_2", "stall_3" })
            {
                // The achievement must stay off until the third stall's sale. Each stall sells the
                // single potato added just before it.
                Assert.False(AchievementUtils.IsCompleted(Achievement.MarketSoldAtAllPlaces));
                PlayerState.AppendPotatoCount(1);
                Player.Click(stall);
                Player.Click("sell_accept");
            }
            Assert.True(AchievementUtils.IsCompleted(Achievement.MarketSoldAtAllPlaces));
            Assert.Equal(L("achievement_market_sold_at_all_places"), Text("achievement_text"));
        }

        [Fact]
        public void ForestSeedFieldGrantsItsAchievement()
        {
            SkipTutorial();
            // These purchases open the forest and prepare its first field, so only the seed field
            // remains to buy.
            foreach (var p in new[] { Purchase.ForestLocation, Purchase.ForestBulldozer, Purchase.ForestCutField1, Purchase.ForestPlowField1 })
                ShopUtils.SetPurchasedOrAdd(p, true);
            PlayerState.AppendMoneyCount(1_000_000);
            Load(Location.Forest);
            Player.Click("btn_field_shop");
            Player.Click("buy_ForestSeedField1");
            Assert.True(ShopUtils.IsPurchased(Purchase.ForestSeedField1));
            Assert.True(AchievementUtils.IsCompleted(Achievement.ForestSeedField1));
        }
    }
}
