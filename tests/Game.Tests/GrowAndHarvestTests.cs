/*
 * Growing and collecting: harvest counts with upgrade, Prem and X2 bonuses, growth steps caught up
 * after time away, the chances of each next state, and the timed effects' states over time.
 */
using System;
using System.Linq;
using Branovia.PotatoBaron.Game;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using Host;
using Xunit;

namespace Game.Tests
{
    public class GrowAndHarvestTests : GameTest
    {
        /// <summary>
        /// Harvests one ripe field with different upgrade, Prem and X2 settings and checks the
        /// potato count within 5%. The last two rows differ only by X2, and 3900 is exactly twice
        /// 1950, so X2 doubles the total that already includes the upgrades and Prem.
        /// </summary>
        [Theory]
        [InlineData("", false, false, 900)]
        [InlineData("HomeTable HomeShovel", false, false, 1500)]
        [InlineData("HomeTable", true, false, 1950)]
        [InlineData("HomeTable", true, true, 3900)]
        public void FieldHarvestAddsUpgradeBonusesThenPremThenX2(string upgrades, bool prem, bool x2, long expected)
        {
            // Both purchases are stored before Load, so the scene is built with this field already
            // present. HomeBoth is bought in every row, so it is part of the 900 baseline.
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeSeedField1, true);
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeBoth, true);
            // RemoveEmptyEntries makes the empty upgrades string yield no names, so the first row
            // parses nothing and buys no extra upgrade.
            foreach (var u in upgrades.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                ShopUtils.SetPurchasedOrAdd(Enum.Parse<Purchase>(u), true);
            PremPurchaseUtils.SetPurchased(PremPurchase.Prem, prem);
            // A use time of 0 leaves X2 off. A time 60 seconds ago falls inside the effect's
            // active window, as the one-minute row of the effect test shows.
            EffectUtils.SetUseTime(EffectType.X2, x2 ? Ago(60) : 0);
            // The Ok072 save is dated a whole FieldSeconds ago, so by Load time the field has had
            // a full growth period.
            PotatoGrowUtils.SaveFieldSlotInfo(PotatoSlot.HomeField01, PotatoState.Ok072, Ago(FieldSeconds));
            Load();

            Player.Touch("field_Home_1");
            // The band is 5% either way, with the bounds truncated to long. For 1500 it accepts
            // 1425 to 1575.
            Assert.InRange(PlayerState.GetPotatoCount(), (long)(expected * 0.95), (long)(expected * 1.05));
        }

        /// <summary>
        /// Each ripe state yields a fixed harvest from one bush: Ok071 gives 1 and Ok072 gives 2
        /// even with Prem on. Ok073 gives 6 with X2, so 3 doubled, and pepper gives 2 vegetables
        /// under X2 and no potatoes.
        /// </summary>
        [Theory]
        [InlineData(PotatoState.Ok071, false, false, 1, 0)]
        [InlineData(PotatoState.Ok072, true, false, 2, 0)]
        [InlineData(PotatoState.Ok073, false, true, 6, 0)]
        [InlineData(PotatoState.VegetablePepper, false, true, 0, 2)]
        public void BushGivesByStateDoubledOnlyByX2(PotatoState state, bool prem, bool x2, long potatoes, long vegetables)
        {
            PremPurchaseUtils.SetPurchased(PremPurchase.Prem, prem);
            EffectUtils.SetUseTime(EffectType.X2, x2 ? Ago(60) : 0);
            // A save time one minute ahead means Load catches up no growth step, so the state
            // harvested on Enter is exactly the saved one.
            PotatoGrowUtils.SaveSeparateSlotInfo(PotatoSlot.HomeManual021, state, Ago(-60));
            Load();

            Player.Enter("bush_021");
            Assert.Equal(potatoes, PlayerState.GetPotatoCount());
            Assert.Equal(vegetables, PlayerState.GetVegetableCount());
            // After a harvest the bush restarts from Ok01, whatever state it was harvested in.
            Assert.Equal(PotatoState.Ok01, State("bush_021"));
        }

        /// <summary>
        /// Each row saves a field in Ok01 whose growth began a fraction of FieldSeconds ago. For
        /// example, 0.6 means 60% of the period has passed, and Load must step the field through
        /// every state up to Ok04.
        /// </summary>
        [Theory]
        [InlineData(0.25, PotatoState.Ok02)]
        [InlineData(0.4, PotatoState.Ok03)]
        [InlineData(0.6, PotatoState.Ok04)]
        [InlineData(0.8, PotatoState.Ok05)]
        [InlineData(0.95, PotatoState.Ok06)]
        public void FieldCatchesUpTheStepsItsProgressPassed(double progress, PotatoState expected)
        {
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeSeedField1, true);
            PotatoGrowUtils.SaveFieldSlotInfo(PotatoSlot.HomeField01, PotatoState.Ok01, Ago(progress * FieldSeconds));
            Load();
            // Both the scene object and the stored slot are checked, so the steps caught up on
            // Load are also written back to storage.
            Assert.Equal(expected, State("field_Home_1"));
            Assert.Equal(expected, PotatoGrowUtils.GetSlotState(PotatoSlot.HomeField01));
        }

        [Fact]
        public void BushAwayForLongStopsRipeWithoutBeingHarvested()
        {
            // Two bushes are saved an hour ago: one just planted and one already at Rot09.
            PotatoGrowUtils.SaveSeparateSlotInfo(PotatoSlot.HomeManual011, PotatoState.Ok01, Ago(3600));
            PotatoGrowUtils.SaveSeparateSlotInfo(PotatoSlot.HomeManual013, PotatoState.Rot09, Ago(3600));
            Load();
            // Which ripe state the bush ends in is drawn at random, so any of the three is
            // accepted. Growth stops there instead of going on to rot.
            Assert.Contains(State("bush_011"), new[] { PotatoState.Ok071, PotatoState.Ok072, PotatoState.Ok073 });
            Assert.Equal(PotatoState.Rot09, State("bush_013"));
            // Without GoldTractor, nothing ripe is collected while the player is away.
            Assert.Equal(0, PlayerState.GetPotatoCount());

            // With GoldTractor bought, the same long absence ends in an automatic harvest. Ok071
            // to Ok073 give 1 to 3 potatoes, per the bush theory above.
            PremPurchaseUtils.SetPurchased(PremPurchase.GoldTractor, true);
            PotatoGrowUtils.SaveSeparateSlotInfo(PotatoSlot.HomeManual011, PotatoState.Ok02, Ago(3600));
            Load();
            Assert.InRange(PlayerState.GetPotatoCount(), 1, 3);
        }

        [Fact]
        public void SicknessChancesStartAfterTutorialAndUpgradesLowerThem()
        {
            // While the tutorial is still running, both chances are 0 for every step.
            Assert.Equal(0f, PotatoGrowUtils.GetInfectionProbability(PotatoSlotGroup.HomeField1));
            Assert.Equal(0f, PotatoGrowUtils.GetRotProbability(PotatoSlotGroup.HomeField1));
            SkipTutorial();
            Assert.Equal(0.25f, PotatoGrowUtils.GetInfectionProbability(PotatoSlotGroup.HomeField1));
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeHen, true);
            // Buying HomeHen lowers the field's infection chance from 0.25 to 0.15. The comparison
            // is to five decimals because the float result need not be exactly 0.15.
            Assert.Equal(0.15f, PotatoGrowUtils.GetInfectionProbability(PotatoSlotGroup.HomeField1), 5);
            Assert.Equal(0.25f, PotatoGrowUtils.GetRotProbability(PotatoSlotGroup.HomeField1));
            // HomeField2 still reads 0.25 after the purchase, so the lowered chance is per slot
            // group and not global.
            Assert.Equal(0.25f, PotatoGrowUtils.GetInfectionProbability(PotatoSlotGroup.HomeField2));
        }

        [Theory]
        [InlineData(PotatoState.Ok01)]
        [InlineData(PotatoState.Ok04)]
        [InlineData(PotatoState.Ok05)]
        public void NextStateChancesSumToOne(PotatoState from)
        {
            SkipTutorial();
            TaskUtils.SetTaskCompleted(Task.Task_03_01_VegetableCollectCompleted, true);
            // The state's NextStates keys are turned into their state items, so each candidate's
            // StateType can be read.
            var next = PotatoStateItemsContainer.Get(PotatoStateItemsContainer.Get(from).NextStates);
            var infect = PotatoGrowUtils.GetInfectionProbability(PotatoSlotGroup.HomeManual);
            var rot = PotatoGrowUtils.GetRotProbability(PotatoSlotGroup.HomeManual);
            // The Ok chance is computed from the same candidate list and the infection and rot
            // chances, so it takes up what those leave.
            var ok = PotatoGrowUtils.GetOkProbability(next, infect, rot);
            // Each candidate adds the chance for its type: infection, rot, the vegetable chance,
            // or else the Ok share. The total must come to 1 within three decimals.
            var sum = next.Sum(s => s.StateType == PotatoStateType.Infected ? infect : s.StateType == PotatoStateType.Rotten ? rot
                : s.StateType == PotatoStateType.Vegetable ? PotatoGrowUtils.GetVegetableProbability(PotatoSlotGroup.HomeManual) : ok);
            Assert.Equal(1f, sum, 3);
        }

        [Fact]
        public async System.Threading.Tasks.Task RottenFieldWaitsWithoutHangingOnceRotCannotBeDrawn()
        {
            SkipTutorial();
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeSeedField1, true);
            // HomeBags2 is bought together with a Rot06 save 96% of the way through a period. Per
            // the test name, this is the case where a rot step can no longer be drawn.
            ShopUtils.SetPurchasedOrAdd(Purchase.HomeBags2, true);
            PotatoGrowUtils.SaveFieldSlotInfo(PotatoSlot.HomeField01, PotatoState.Rot06, Ago(0.96 * FieldSeconds));
            // Load runs on a worker task and races a 5-second delay. If Load never returned,
            // WhenAny would yield the delay task and Assert.Same would fail instead of the test
            // hanging.
            var load = System.Threading.Tasks.Task.Run(() => Load());
            Assert.Same(load, await System.Threading.Tasks.Task.WhenAny(load, System.Threading.Tasks.Task.Delay(5000)));
            // The field is left waiting in Rot06 and no step is forced.
            Assert.Equal(PotatoState.Rot06, State("field_Home_1"));
        }

        /// <summary>
        /// The timers follow from a 4-minute active phase then a 30-minute lock, 34 minutes in all.
        /// At 1 minute, 4-1 leaves 03:00 active; at 10, 34-10 leaves 24:00 locked; at 33, 01:00
        /// remains; at 35 the effect is free again.
        /// </summary>
        [Theory]
        [InlineData(1, EffectViewState.Active, "effect_x2_active", "03:00")]
        [InlineData(10, EffectViewState.Locked, "effect_x2_locked", "24:00")]
        [InlineData(33, EffectViewState.Locked, "effect_x2_locked", "01:00")]
        [InlineData(35, EffectViewState.Free, null, null)]
        public void EffectIsActiveFourMinutesThenLockedThirty(double minutesAgo, EffectViewState expected, string timer, string left)
        {
            EffectUtils.SetUseTime(EffectType.X2, Ago(minutesAgo * 60));
            Load();
            Assert.Equal(expected, Effect("effect_x2"));
            // The Free row passes no timer name, since no timer is shown then.
            if (timer != null)
                Assert.Equal(left, Text(timer));

            Player.Touch("effect_x2");
            // Touching the effect opens a dialog only in the Free state. While active or locked,
            // the touch shows nothing.
            Assert.Equal(expected == EffectViewState.Free, Shown("dialog_title"));
        }
    }
}
