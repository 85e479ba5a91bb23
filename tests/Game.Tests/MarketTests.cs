/*
 * The market and the locations it opens: the count picker's steps and keypad digits, the
 * proceeds, and the locks on Syberia and Mars that open at 75% of their price.
 */
using System.Linq;
using Branovia.PotatoBaron.Game;
using Branovia.PotatoBaron.Game.Locations;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MarketTests : GameTest
    {
        /// <summary>
        /// Clicks one picker or keypad button, then checks that the formatted count label shows the
        /// value expected after that click.
        /// </summary>
        private static void Press(string button, long expectedCount)
        {
            Player.Click(button);
            Assert.Equal(L("host_sell_count", expectedCount), Text("sell_count"));
        }

        [Fact]
        public void PickerStepsByMagnitudeAndTakesTypedDigitsWithinBounds()
        {
            // With 1000 potatoes in stock, opening the stall's picker starts at the whole stock.
            PlayerState.AppendPotatoCount(1000);
            Load(Location.Market);
            Player.Click("stall_2");
            Assert.Equal(L("host_sell_count", 1000), Text("sell_count"));
            // At the stock limit "more" cannot go higher, so the count stays 1000.
            Press("sell_more", 1000);
            // The step follows the count's magnitude: at 1000 "less" removes 100.
            Press("sell_less", 900);
            Press("sell_keypad", 900);
            // Delete drops the last digit: 900 becomes 90, then 9.
            Press("key_delete", 90);
            Press("key_delete", 9);
            // From 9, "more" adds 1 to reach 10, and from 10 it steps by 10 to 20. Going down, 20
            // to 10 is a step of 10 and 10 to 9 is a step of 1.
            Press("sell_more", 10);
            Press("sell_more", 20);
            Press("sell_less", 10);
            Press("sell_less", 9);
            // A typed digit is appended: 9 becomes 95. From 95, "more" steps by 10 to 105.
            Press("key_5", 95);
            Press("sell_more", 105);
            // Appending 7 to 105 would give 1057, over the 1000 in stock, so the count is capped
            // at 1000.
            Press("key_7", 1000);
            Press("key_delete", 100);
            // The step depends on direction at a boundary: from 100 "less" removes 10 to give 90,
            // while "more" from 100 adds 100 to give 200.
            Press("sell_less", 90);
            Press("sell_more", 100);
            Press("sell_more", 200);
            Press("key_delete", 20);
            Press("key_delete", 2);
            // The count bottoms out at 0, and a further "less" leaves it there.
            Press("sell_less", 1);
            Press("sell_less", 0);
            Press("sell_less", 0);
            // Typing on 0 replaces it, so 8 gives 8 and not 08. The next 0 then makes 80.
            Press("key_8", 8);
            Press("key_0", 80);
            // Closing the keypad keeps the typed 80 and hides the keys.
            Press("key_close", 80);
            Assert.False(Shown("key_0"));
            // The proceeds are read back from the result label by keeping only its digits.
            var shown = long.Parse(new string(Text("sell_result").Where(char.IsDigit).ToArray()));

            Player.Click("sell_accept");
            // The wait lets the potato label update before it is read.
            Player.Wait(0.6);
            // Selling 80 of the 1000 leaves 920. The money gained equals the amount shown, at 3 to
            // 5 per potato, so between 240 and 400.
            Assert.Equal(920, PlayerState.GetPotatoCount());
            Assert.Equal(shown, PlayerState.GetMoneyCount());
            Assert.InRange(shown, 3 * 80, 5 * 80);
            Assert.Equal("920", Text("potatoes"));
        }

        [Fact]
        public void ProceedsRoundUpOnlyRealFractions()
        {
            Load(Location.Market);
            // The dialog is opened directly with 4.3 and 90, whose exact product is 387. The float
            // 4.3f is slightly above 4.3, so rounding up the float product alone could give 388.
            // The label must show 387.
            The<PotatoDialogsContainer>().ShowSellPotatoDialog(4.3f, 0, 90, (rate, count) => { });
            // One frame lets the dialog render its label.
            EngineHost.Frame();
            Assert.Equal(L("host_sell_result", 387), Text("sell_result"));
        }

        [Fact]
        public void SaleThatTakesMoneyOverAThousandIsTheScoreTheLeaderboardShows()
        {
            PlayerState.AppendMoneyCount(1000);
            PlayerState.AppendPotatoCount(10);
            Load(Location.Market);
            // Console output is captured so the leaderboard lines can be read, and the old writer
            // is restored in finally even if a click throws.
            var screen = new System.IO.StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(screen);
            try
            {
                // The first visit to the leaderboard, while money is still exactly 1000, reports
                // no score.
                Player.Click("btn_player_state");
                Player.Click("btn_leaderboard");
                Player.Click("state_close");
                // Selling the 10 potatoes at stall_1 takes money past 1000. The second visit must
                // then show the current money as the best score.
                Player.Click("stall_1");
                Player.Click("sell_accept");
                Player.Click("btn_player_state");
                Player.Click("btn_leaderboard");
            }
            finally { System.Console.SetOut(console); }
            // Only lines starting with "[leaderboard" are kept, and exactly these two must appear,
            // in this order.
            Assert.Equal(new[] { "[leaderboard " + PConstants.LeaderboardMoney + "] no score reported",
                "[leaderboard " + PConstants.LeaderboardMoney + "] best score: " + PlayerState.GetMoneyCount() },
                screen.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Where(l => l.StartsWith("[leaderboard")));
        }

        [Theory]
        [InlineData(111_999, false)]
        [InlineData(112_000, true)]
        public void SyberiaOpensAtThreeQuartersOfItsPrice(long money, bool opens)
        {
            SkipTutorial();
            PlayerState.AppendMoneyCount(money);
            PlayerState.AppendVegetableCount(1);
            Load(Location.Market);
            Player.Click("stall_vegetables");
            Player.Click("sell_accept");
            // Selling one vegetable adds 500, so the rows end at 112_499 and 112_500. Only the
            // second reaches the threshold that opens Syberia, while Mars stays closed in both.
            Assert.Equal(money + 500, PlayerState.GetMoneyCount());
            Assert.Equal(opens, LocationUtils.IsUnlocked(Location.Syberia));
            Assert.False(LocationUtils.IsUnlocked(Location.Mars));

            // The money is taken away again before travelling, so once Syberia is opened the route
            // to it no longer depends on the balance. A locked route leaves the player at the
            // Market.
            PlayerState.AppendMoneyCount(-money);
            Player.Click("btn_locations");
            Player.Click("go_syberia");
            Assert.Equal(opens ? Location.Syberia : Location.Market, Here);
        }
    }
}
