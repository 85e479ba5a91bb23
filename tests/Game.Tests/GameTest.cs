/*
 * Shared base of the tests: each test gets its own data folder, a reset engine, fresh plugin
 * stand-ins and a started game (location_home, as the host starts it). Helpers read the screen by
 * object name, set stored values as time passing would leave them, reload or restart the game, and
 * install a billing that answers paid.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using Branovia.PotatoBaron.Game;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Potato.View;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Library;
using Branovia.PotatoBaron.Library.Common;
using Facebook.Unity;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game_test_" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
            Start();
        }

        public void Dispose()
        {
            Stop();
            var log = Path.Combine(Dir, "unity.log");
            Assert.DoesNotContain("[exception]", File.Exists(log) ? File.ReadAllText(log) : "");
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        /// <summary>Quits the running game (objects end with their OnDisable/OnDestroy) and starts it again on the same data.</summary>
        protected void Restart(Action beforeFirstFrame = null)
        {
            Stop();
            Start(beforeFirstFrame);
        }

        /// <summary>Fresh plugin stand-ins, then Player.Start; a test can set stored values (as a long absence leaves them) before the first frame.</summary>
        private static void Start(Action beforeFirstFrame = null)
        {
            EngineHost.Reset();
            foreach (var type in new[] { typeof(Billing), typeof(CloudServices), typeof(Messenger), typeof(Appodeal), typeof(FB) })
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (f.GetValue(null) is IDictionary d) d.Clear();
                    else if (!f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            NPBinding.GameServices = new GameServices();
            NPBinding.CloudServices = new CloudServices();
            NPBinding.Billing = new Billing();
            Player.Start(beforeFirstFrame);
        }

        private static void Stop()
        {
            Player.Quit();
            EngineHost.Reset();
        }

        protected static Location Here => UnityEngine.Object.FindObjectOfType<GameLocationViewController>().Location;

        /// <summary>Loads the scene (the current one by default), as the game does on a location change.</summary>
        protected static void Load(Location? location = null)
        {
            SceneManager.LoadScene(Scenes.Names[(int)(location ?? Here)]);
            EngineHost.Frame();
        }

        protected static long Get(string pref) => Context.DataHelper.GetLong(pref);

        protected static void Set(string pref, long value) => Context.DataHelper.SetLong(pref, value);

        /// <summary>How long Home field 1 takes to grow, in seconds.</summary>
        protected static double FieldSeconds => PotatoGrowUtils.GetSlotDuration(PotatoSlot.HomeField01) / (double)TimeSpan.TicksPerSecond;

        protected static long Ago(double seconds) => DateTime.UtcNow.Ticks - (long)(seconds * TimeSpan.TicksPerSecond);

        protected static void SkipTutorial() => TaskUtils.SkipTasks();

        protected static GameObject Find(string name) => EngineHost.SceneObjects
            .LastOrDefault(o => o.activeInHierarchy && o.name.Replace("(Clone)", "") == name);

        protected static bool Shown(string name) => Find(name) != null;

        /// <summary>The text a player reads on the named object, or null when it is not on screen.</summary>
        protected static string Text(string name) => Find(name)?.GetComponent<Text>()?.text;

        protected static string L(string key, params object[] args) => string.Format(Context.LocaleHelper.GetText(key), args);

        protected static PotatoState State(string name) => Find(name).GetComponent<PotatoView>().StateItem.State;

        protected static EffectViewState Effect(string name) => Find(name).GetComponent<VideoEffectView>().ViewState;

        protected static T The<T>() => UnityEngine.Object.FindObjectOfType<T>();

        protected static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
                EngineHost.Frame();
        }

        /// <summary>A store that takes the money: each purchase ends PURCHASED, and a restore returns the given products.</summary>
        protected class PaidBilling : Billing
        {
            public string[] Owned = new string[0];

            public override void BuyProduct(BillingProduct product) => RaiseDidFinishProductPurchase(
                new BillingTransaction { ProductIdentifier = product.ProductIdentifier, TransactionState = eBillingTransactionState.PURCHASED });

            public override void RestorePurchases() => RaiseDidFinishRestoringPurchases(Owned.Select(sku => new BillingTransaction
            {
                ProductIdentifier = sku, TransactionState = eBillingTransactionState.PURCHASED, VerificationState = eBillingTransactionVerificationState.SUCCESS
            }).ToArray(), null);
        }
    }
}
