/*
 * Stored progress: the cloud save and load round trip (SavingHelper into DataHelper), rows whose
 * hash does not match read as 0, a load with no save leaves data alone, and the fine for an
 * absence of two or more days.
 */
using System.IO;
using System.Linq;
using Branovia.PotatoBaron.Game;
using Branovia.PotatoBaron.Game.Effects;
using Host;
using Newtonsoft.Json.Linq;
using SimpleSQL;
using Xunit;

namespace Game.Tests
{
    public class SaveAndAbsenceTests : GameTest
    {
        /// <summary>
        /// Reaches the settings dialog through the player-state screen. It is used before each
        /// save, reset and load below.
        /// </summary>
        private static void OpenSettings()
        {
            Player.Click("btn_player_state");
            Player.Click("btn_settings");
        }

        [Fact]
        public void CloudSaveRestoresProgressButNotATamperedRow()
        {
            PlayerState.AppendMoneyCount(500);
            PlayerState.AppendPotatoCount(7);
            FertiliserUtils.AddCount(3);
            OpenSettings();
            // Saving stores the current progress to the cloud file and shows the success toast.
            Player.Click("btn_save");
            Assert.Equal(L("settings_dialog_save_success_toast"), Text("toast_text"));

            Restart();
            // cloud.json holds a "data" string of JSON. Inside it, the property whose name ends in
            // HashedLong is itself a JSON array string of rows.
            var file = Path.Combine(Dir, "cloud.json");
            var cloud = JObject.Parse(File.ReadAllText(file));
            var save = JObject.Parse((string)cloud["data"]);
            var key = save.Properties().Single(p => p.Name.EndsWith("HashedLong")).Name;
            var rows = JArray.Parse((string)save[key]);
            // Only the money row's Value is changed and its hash is left as it was. The nested
            // strings are then written back layer by layer.
            rows.Single(r => (string)r["PrefName"] == "PlayerState_money")["Value"] = 999_999;
            save[key] = rows.ToString();
            cloud["data"] = save.ToString();
            File.WriteAllText(file, cloud.ToString());

            OpenSettings();
            // Reset, confirmed in the dialog, wipes progress, which the zero potato count shows.
            Player.Click("btn_reset");
            Player.Click("dialog_positive");
            Assert.Equal(0, PlayerState.GetPotatoCount());
            OpenSettings();
            Player.Click("btn_load");
            Assert.Equal(L("settings_dialog_load_success_toast"), Text("toast_text"));
            // The loaded save brings back potatoes and fertiliser, but the edited money row fails
            // its hash and reads as 0.
            Assert.Equal(7, PlayerState.GetPotatoCount());
            Assert.Equal(3, FertiliserUtils.GetCount());
            Assert.Equal(0, PlayerState.GetMoneyCount());
            // The wait lets the potato label catch up with the restored count.
            Player.Wait(0.6);
            Assert.Equal("7", Text("potatoes"));
        }

        [Fact]
        public void LoadWithNoCloudSaveKeepsTheData()
        {
            PlayerState.AppendMoneyCount(500);
            OpenSettings();
            // With no cloud save present, load shows the error toast and leaves the current money
            // of 500 untouched.
            Player.Click("btn_load");
            Assert.Equal(L("settings_dialog_load_error_toast"), Text("toast_text"));
            Assert.Equal(500, PlayerState.GetMoneyCount());
        }

        [Fact]
        public void StoredRowWithAWrongHashReadsZeroOnNextRun()
        {
            PlayerState.AppendMoneyCount(500);
            PlayerState.AppendPotatoCount(7);
            // The game database is edited directly, replacing the money row's Value while keeping
            // its hash. The connection is closed before Restart reopens the database.
            var db = new SimpleSQLManager("game.db");
            db.Execute("UPDATE HashedLong SET Value = ? WHERE PrefName = ?", 999_999L, "PlayerState_money");
            db.Close();

            Restart();
            // On the next run only the tampered row reads 0. Potatoes keep their 7, and the money
            // label shows 0 too.
            Assert.Equal(0, PlayerState.GetMoneyCount());
            Assert.Equal(7, PlayerState.GetPotatoCount());
            Assert.Equal("0", Text("money"));
        }

        /// <summary>
        /// A fine of 5% of money, rounded down, applies after two or more days away, once the
        /// tutorial is done. 1999 loses 99 of its 99.95 to leave 1900. For 19, 5% is 0.95, which
        /// rounds to 0 and leaves 19 unchanged, and one day away is no fine.
        /// </summary>
        [Theory]
        [InlineData(1, true, 1000, 1000)]
        [InlineData(2, true, 1999, 1900)]
        [InlineData(30, false, 1000, 1000)]
        [InlineData(30, true, 19, 19)]
        public void AbsenceOfTwoDaysFinesFivePercentOnceTheTutorialIsDone(int days, bool tutorialDone, long money, long expected)
        {
            if (tutorialDone)
                SkipTutorial();
            PlayerState.AppendMoneyCount(money);
            // The activity time is set the given number of days back inside the Restart callback,
            // so the game starts as if the player had been away that long.
            Restart(() => Set("PContext_game_activity_time", Ago(days * 86400.0)));
            Frames(2);
            Assert.Equal(expected, PlayerState.GetMoneyCount());
            // The fine dialog appears exactly when money changed, so the 19 row with its zero fine
            // shows none.
            Assert.Equal(expected != money, Text("dialog_title") == L("social_parasite_fine_dialog_title"));

            // A second restart right away does not fine again.
            Restart();
            Frames(2);
            Assert.Equal(expected, PlayerState.GetMoneyCount());
        }
    }
}
