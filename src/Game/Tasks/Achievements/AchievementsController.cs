/*
 * Turns gameplay events (purchases, potato collection, potato and vegetable sales) into
 * achievements. Each handler adds to persistent counters through DataHelper, compares them with
 * thresholds and completed flags, and calls OnAchievementCompleted, which stores the flag, grants
 * the bonus at once and queues the achievement. After recording, each handler calls
 * ShowTaskIfHave, which puts up one text panel at a time under the Canvas found in Awake. When a
 * panel reports OnHidden through the TaskView callback, the next queued achievement is shown. The
 * on-screen bonus counters change only when the panel appears, later than the stored values.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Locations;
using static Branovia.PotatoBaron.Library.Common.Context;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Tasks.Achievements
{
    public class AchievementsController : MonoBehaviour, TaskView.ICallback
    {
        /// <summary>
        /// Counter key prefix that takes a location name; the key built with Location.None holds
        /// the total across all locations.
        /// </summary>
        private const string CollectPotatoCounterPrefPrefix = "AchievementsController_collect_potato_count_";
        private const string UpgradesCounterPref = "AchievementsController_upgrades_count";
        private const string MarsCollectCounterPref = "AchievementsController_mars_collect_count";
        private const string SellPotatoCounterPref = "AchievementsController_sold_potato";
        private const string SellVegetableCounterPref = "AchievementsController_sold_vegetables";
        /// <summary>
        /// Prefix for per-market flags; OnPotatoSold sets the flag for the market it is given and
        /// checks the flags for indices 0, 1 and 2.
        /// </summary>
        private const string SellAtMarketNumberPrefPrefix = "AchievementsController_sold_at_";
        private const string SellTimesCounter = "AchievementsController_sell_times_counter";
        private const string SellMoneyCounter = "AchievementsController_sold_money";
        /// <summary>
        /// Purchases handled by the seed-field branch of OnPurchaseCompleted; AllSeedAllFields
        /// needs every one of them purchased, across all locations.
        /// </summary>
        private static readonly HashSet<Purchase> SeedFieldPurchases = new HashSet<Purchase>
        {
            Purchase.HomeSeedField1,
            Purchase.HomeSeedField2,
            Purchase.HomeSeedField3,
            Purchase.ForestSeedField1,
            Purchase.ForestSeedField2,
            Purchase.ForestSeedField3,
            Purchase.ForestSeedField4,
            Purchase.SyberiaSeedField1,
            Purchase.SyberiaSeedField2,
            Purchase.SyberiaSeedField3,
            Purchase.MarsSeedPotato
        }; 
        
        [SerializeField] private GameObject _textTaskView;
        
        private Canvas _parent;
        /// <summary>
        /// Completed achievements waiting for a panel, shown in the order they were completed.
        /// </summary>
        private readonly Queue<Achievement> _achievementsToShow = new Queue<Achievement>();
        
        /// <summary>
        /// Panel now on screen; while it is non-null no new panel is created, and OnHidden clears
        /// it.
        /// </summary>
        private TaskView _currentTaskView;
        
        private void Awake()
        {
            // The null-conditional leaves _parent null when no TaskParent exists in the scene;
            // panels are created under this Canvas.
            _parent = FindObjectOfType<TaskParent>()?.GetComponent<Canvas>();
        }

        /// <summary>
        /// Seed-field purchases and all other purchases take separate branches, so a single
        /// purchase is never checked against both seed and upgrade achievements.
        /// </summary>
        public void OnPurchaseCompleted(Location location, Purchase purchase)
        {
            if (SeedFieldPurchases.Contains(purchase))
            {   
                // Seed fields of every location are checked in this block.
                {
                    // Only some seed fields have their own achievement; the rest reach only the
                    // all-fields checks below.
                    if (purchase == Purchase.HomeSeedField2)
                    {
                        OnAchievementCompleted(Achievement.HomeSeedField2);
                    }
                    else if (purchase == Purchase.HomeSeedField3)
                    {
                        OnAchievementCompleted(Achievement.HomeSeedField3);
                    }
                    else if (purchase == Purchase.ForestSeedField1)
                    {
                        OnAchievementCompleted(Achievement.ForestSeedField1);
                    }
                    else if (purchase == Purchase.SyberiaSeedField1)
                    {
                        OnAchievementCompleted(Achievement.SyberiaSeedField1);
                    }
                    else if (purchase == Purchase.MarsSeedPotato)
                    {
                        OnAchievementCompleted(Achievement.MarsSeedField);
                    }
                    
                    // Rechecked on each Forest seed-field purchase, so this completes on whichever
                    // Forest field is bought last.
                    if (location == Location.Forest && 
                        LocationItemsContainer.Get(Location.Forest).FieldShopItems.All(ShopUtils.IsPurchased))
                    {
                        OnAchievementCompleted(Achievement.ForestSeedAllFields);
                    }

                    if (location == Location.Syberia && 
                        LocationItemsContainer.Get(Location.Syberia).FieldShopItems.All(ShopUtils.IsPurchased))
                    {
                        OnAchievementCompleted(Achievement.SyberiaSeedAllFields);
                    }

                    // Spans every location's seed fields, so the last seed field bought anywhere
                    // completes it.
                    if (SeedFieldPurchases.All(ShopUtils.IsPurchased))
                    {
                        OnAchievementCompleted(Achievement.AllSeedAllFields);
                    }
                }
            }
            else
            {
                // The IsCompleted guard keeps later Home upgrades from granting the bonus again;
                // once it is completed, a Home upgrade falls through to the location-purchase
                // comparisons instead.
                if (location == Location.Home && 
                    !AchievementUtils.IsCompleted(Achievement.HomeBuyUpgrade) && 
                    LocationItemsContainer.Get(Location.Home).UpgradeShopItems.Contains(purchase))
                {
                    OnAchievementCompleted(Achievement.HomeBuyUpgrade);
                } else if (purchase == Purchase.ForestLocation)
                {
                    OnAchievementCompleted(Achievement.ForestPurchased);
                } else if (purchase == Purchase.SyberiaLocation)
                {
                    OnAchievementCompleted(Achievement.SyberiaPurchased);
                } else if (purchase == Purchase.MarsLocation)
                {
                    OnAchievementCompleted(Achievement.MarsPurchased);
                }
                
                // Requiring the purchase itself to be one of this location's upgrades stops other
                // purchases in an already fully upgraded location from completing it again.
                if (location == Location.Forest && 
                    LocationItemsContainer.Get(Location.Forest).UpgradeShopItems.Contains(purchase) &&
                    LocationItemsContainer.Get(Location.Forest).UpgradeShopItems.All(ShopUtils.IsPurchased))
                {
                    OnAchievementCompleted(Achievement.ForestBuyAllUpgrades);
                } else if (location == Location.Syberia && 
                    LocationItemsContainer.Get(Location.Syberia).UpgradeShopItems.Contains(purchase) &&
                    LocationItemsContainer.Get(Location.Syberia).UpgradeShopItems.All(ShopUtils.IsPurchased))
                {
                    OnAchievementCompleted(Achievement.SyberiaBuyAllUpgrades);
                } else if (location == Location.Mars && 
                    LocationItemsContainer.Get(Location.Mars).UpgradeShopItems.Contains(purchase) &&
                    LocationItemsContainer.Get(Location.Mars).UpgradeShopItems.All(ShopUtils.IsPurchased))
                {
                    OnAchievementCompleted(Achievement.MarsBuyAllUpgrades);
                }
        
                // Counts upgrades bought at any of the four locations in a single counter.
                if (LocationItemsContainer.Get(Location.Home).UpgradeShopItems.Contains(purchase) ||
                    LocationItemsContainer.Get(Location.Forest).UpgradeShopItems.Contains(purchase) ||
                    LocationItemsContainer.Get(Location.Syberia).UpgradeShopItems.Contains(purchase) ||
                    LocationItemsContainer.Get(Location.Mars).UpgradeShopItems.Contains(purchase))
                {
                    // AppendLong returns the new total; with the strict > check the achievement
                    // fires when the total goes from 10 to 11.
                    long count = DataHelper.AppendLong(UpgradesCounterPref, 1L);
                    if (count > 10 && !AchievementUtils.IsCompleted(Achievement.AllBuy10Upgrades))
                    {
                        OnAchievementCompleted(Achievement.AllBuy10Upgrades);
                    }
                }
                
            }
            // Shows one queued achievement if no panel is open.
            ShowTaskIfHave();
        }
        
        public void OnPotatoCollected(Location location, long count, PotatoSlot slot)
        {
            // Each collection adds to both the all-locations total and the location's own total
            // before any threshold is checked.
            long globalCount = DataHelper.AppendLong(CollectPotatoCounterPrefPrefix + Location.None, count);
            long locationCount = DataHelper.AppendLong(CollectPotatoCounterPrefPrefix + location, count);
            if (location == Location.Home)
            {
                // Strict > means a total of exactly 10000 does not fire but 10001 does; one large
                // collection can pass both Home thresholds in the same call.
                if (locationCount > 10000 && !AchievementUtils.IsCompleted(Achievement.HomeCollect10KPotato))
                {
                    OnAchievementCompleted(Achievement.HomeCollect10KPotato);
                }
                if (locationCount > 100000 && !AchievementUtils.IsCompleted(Achievement.HomeCollect100KPotato))
                {
                    OnAchievementCompleted(Achievement.HomeCollect100KPotato);
                }
            } else if (location == Location.Forest)
            {
                if (locationCount > 10000 && !AchievementUtils.IsCompleted(Achievement.ForestCollect10KPotato))
                {
                    OnAchievementCompleted(Achievement.ForestCollect10KPotato);
                }
            } else if (location == Location.Syberia)
            {
                if (locationCount > 10000 && !AchievementUtils.IsCompleted(Achievement.SyberiaCollect10KPotato))
                {
                    OnAchievementCompleted(Achievement.SyberiaCollect10KPotato);
                }
            } else if (location == Location.Mars)
            {
                if (locationCount > 100000 && !AchievementUtils.IsCompleted(Achievement.MarsCollect100KPotato))
                {
                    OnAchievementCompleted(Achievement.MarsCollect100KPotato);
                }
                // AppendLong sits before the IsCompleted check, so every Mars collection is
                // counted whatever its size, even after completion; the sixth call fires it.
                if (DataHelper.AppendLong(MarsCollectCounterPref, 1) > 5 &&
                    !AchievementUtils.IsCompleted(Achievement.MarsCollect5Times))
                {
                    OnAchievementCompleted(Achievement.MarsCollect5Times);
                }
            }
            // Reads the all-locations total, so collections from any location add up toward these
            // two.
            if (globalCount > 100000 && !AchievementUtils.IsCompleted(Achievement.AllCollect100KPotato))
            {
                OnAchievementCompleted(Achievement.AllCollect100KPotato);
            }
            if (globalCount > 1000000 && !AchievementUtils.IsCompleted(Achievement.AllCollect1MPotato))
            {
                OnAchievementCompleted(Achievement.AllCollect1MPotato);
            }
            ShowTaskIfHave();
        }
        
        /// <summary>
        /// Non-positive counts return before any counter or flag changes and without showing a
        /// panel.
        /// </summary>
        public void OnPotatoSold(long count, float rate, int marketNumber)
        {
            if (count <= 0)
            {
                return;
            }
            long sellPotatoCount = DataHelper.AppendLong(SellPotatoCounterPref, count);
            if (sellPotatoCount > 1000 && !AchievementUtils.IsCompleted(Achievement.MarketSold1KPotato))
            {
                OnAchievementCompleted(Achievement.MarketSold1KPotato);
            }
            // The flag for this market stays at 1 for good; only markets 0 to 2 are checked below,
            // so any other market number is stored but never counts.
            DataHelper.SetLong(SellAtMarketNumberPrefPrefix + marketNumber, 1);
            if (Enumerable.Range(0, 3).All(i => DataHelper.GetLong(SellAtMarketNumberPrefPrefix + i) > 0) &&
                !AchievementUtils.IsCompleted(Achievement.MarketSoldAtAllPlaces))
            {
                OnAchievementCompleted(Achievement.MarketSoldAtAllPlaces);
            }
            // Counts sell calls rather than potatoes; the 101st sale fires it.
            long sellTimesCounter = DataHelper.AppendLong(SellTimesCounter, 1);
            if (sellTimesCounter > 100 && !AchievementUtils.IsCompleted(Achievement.MarketMake100Sells))
            {
                OnAchievementCompleted(Achievement.MarketMake100Sells);
            }
            // Compares the float rate directly, so a rate that comes out just below 4.95 does not
            // count.
            if (rate >= 4.95f && !AchievementUtils.IsCompleted(Achievement.MarketSoldBy4Dot95))
            {
                OnAchievementCompleted(Achievement.MarketSoldBy4Dot95);
            }
            // count * rate is computed in float and truncated toward zero; for example 3 potatoes
            // at rate 1.5 add 4.
            long sellMoneyCounter = DataHelper.AppendLong(SellMoneyCounter, (long)(count * rate));
            if (sellMoneyCounter > 1000000 && !AchievementUtils.IsCompleted(Achievement.AllGet1MMoney))
            {
                OnAchievementCompleted(Achievement.AllGet1MMoney);
            }
            ShowTaskIfHave();
        }
        
        public void OnVegetableSold(long count, float rate)
        {
            // There is no early return here, so every call adds count to the total and reaches
            // ShowTaskIfHave.
            long soldVegetableCount = DataHelper.AppendLong(SellVegetableCounterPref, count);
            if (soldVegetableCount > 10 && !AchievementUtils.IsCompleted(Achievement.MarketSold10Vegetables))
            {
                OnAchievementCompleted(Achievement.MarketSold10Vegetables);
            }
            ShowTaskIfHave();
        }

        private void OnAchievementCompleted(Achievement achievement)
        {
            // The flag is stored first; it is what the IsCompleted guards in the handlers read on
            // later events.
            AchievementUtils.SetCompleted(achievement, true);
            ApplyBonus(achievement);
            _achievementsToShow.Enqueue(achievement);
        }

        /// <summary>
        /// Changes stored fertiliser and vegetable amounts at completion time; the matching
        /// on-screen change waits for UpdateViewForBonus.
        /// </summary>
        private void ApplyBonus(Achievement achievement)
        {
            AchievementItem achievementItem = AchievementItemsContainer.Get(achievement);
            if (achievementItem.FertiliserBonus > 0)
            {
                FertiliserUtils.AddCount(achievementItem.FertiliserBonus);
            }
            if (achievementItem.VegetableBonus > 0)
            {
                PlayerState.AppendVegetableCount(achievementItem.VegetableBonus);
            }
        }
        
        /// <summary>
        /// Only updates the displayed counts, using the scene's controllers, and runs when the
        /// achievement's panel is shown.
        /// </summary>
        private void UpdateViewForBonus(Achievement achievement)
        {
            AchievementItem achievementItem = AchievementItemsContainer.Get(achievement);
            if (achievementItem.FertiliserBonus > 0)
            {
                FindObjectOfType<GameLocationViewController>().AddFertiliserCount(achievementItem.FertiliserBonus, true);
            }
            if (achievementItem.VegetableBonus > 0)
            {
                FindObjectOfType<CommonPotatoScene>().AddVegetablesCount(achievementItem.VegetableBonus, true);
            }
        }

        /// <summary>
        /// Shows at most one queued achievement per call, and none while a panel is open; the rest
        /// are shown one by one as OnHidden fires for each closed panel.
        /// </summary>
        private void ShowTaskIfHave()
        {
            if (_achievementsToShow.Count == 0 || _currentTaskView != null)
            {
                return;
            }
            
            Achievement achievement = _achievementsToShow.Dequeue();
            
            // All achievement panels share Task.None, TaskViewType.TextTask and Location.None;
            // only the message key from the achievement's item differs.
            var taskItem = new TaskItem(Task.None, TaskViewType.TextTask, Location.None, 
                AchievementItemsContainer.Get(achievement).MessageKey);
            var taskGameObject = Instantiate(_textTaskView, _parent.GetComponent<Transform>());
            TextCharacterTaskView taskView = taskGameObject.GetComponent<TextCharacterTaskView>();
            taskView.Setup(taskItem);
            // With skip hidden and OnSkipClicked empty, the panel closes through OnActionClicked.
            taskView.SetSkipVisible(false);
            // Routes OnActionClicked and OnHidden back to this controller so the queue can
            // advance.
            taskView.Callback = this;
            // Setting the current view here makes later ShowTaskIfHave calls return early until
            // OnHidden clears it.
            _currentTaskView = taskView;
            UpdateViewForBonus(achievement);
        }

        /// <summary>
        /// Hides the current panel whichever view sent the click; hiding then leads to OnHidden.
        /// </summary>
        public void OnActionClicked(TaskView view)
        {
            if (_currentTaskView != null)
            {
                _currentTaskView.Hide();
            }
        }

        public void OnHidden(TaskView view)
        {
            // Only a hidden view that is the current one releases the slot; ShowTaskIfHave runs
            // either way but does nothing while another panel is current.
            if (_currentTaskView == view)
            {
                _currentTaskView = null;
            }
            ShowTaskIfHave();
        }

        public void OnSkipClicked()
        {
        }
    }
}
