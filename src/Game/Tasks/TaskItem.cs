/*
 * Defines the scripted tutorial as TaskItem objects held in four static lookup tables keyed by
 * Task: one main chain and three location chains. Each item carries its display data (view type,
 * target location, text key, layout flags) and a set of events whose handlers are attached inline
 * when the table is built. An outside controller calls the public forwarding methods, such as
 * TaskChosen, ActionClicked or PotatoSold, on the current item, passing a view and an
 * ITaskCallback. Handlers move progress forward only through that callback, usually after opening
 * or hiding a Unity dialog found by type. Some handlers rewrite _targetLocation on other
 * MainThread entries, so those shared instances carry state from one step to the next.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Locations.Market;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Potato.View;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Library.Dialogs;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Tasks
{
    /// <summary>
    /// One tutorial step: its fixed identity and display data plus events fired by the owning
    /// controller. Handlers get the view and callback as arguments and keep no reference to them,
    /// so a single static instance can be driven by whichever controller calls it.
    /// </summary>
    public class TaskItem
    {
        /// <summary>
        /// Key of this item in its table, and the task that ActionClicked marks completed when no
        /// click handler is attached.
        /// </summary>
        private readonly Task _task;
        private readonly TaskViewType _taskViewType;
        /// <summary>
        /// Not readonly. The bad-field handlers of the Task_25 chain overwrite it at runtime on the
        /// shared MainThread entries. Two of those entries start at Location.None and get their
        /// real target only that way.
        /// </summary>
        private Location _targetLocation;
        /// <summary>
        /// Key of the step's text. The hidden-step constructor sets it to an empty string.
        /// </summary>
        private readonly string _textKey;
        /// <summary>
        /// Never null after construction, because both constructors fall back to an empty array.
        /// </summary>
        private readonly object[] _formatData;
        /// <summary>
        /// Assigned only by the hidden-step constructor, and every table entry built with that
        /// constructor passes false.
        /// </summary>
        private readonly bool _reward;

        /// <summary>
        /// Exposed as FixPosition and left at true by both constructors.
        /// </summary>
        private bool _fixPosition = true;
        /// <summary>
        /// Exposed as ForceMirror; set true only on the two Task_21 effect steps.
        /// </summary>
        private bool _forceMirror;
        /// <summary>
        /// Exposed as DoubledShift; set true only for Task_11_VegetablePath and
        /// Task_12_01_TraktorBuyClick.
        /// </summary>
        private bool _doubledShift;
        /// <summary>
        /// Read in ActionClicked: while true, the view is hidden before any click handler runs.
        /// </summary>
        private bool _autoDismiss = true;
        /// <summary>
        /// Each constructor overwrites this initial value. It becomes true for steps with a view
        /// and false for hidden steps built with the two-argument constructor.
        /// </summary>
        private bool _visible = true;
        private bool _completed;

        private bool _forced = true;

        /// <summary>
        /// Main tutorial chain. Task.None maps to null, so looking up "no task" succeeds and gives
        /// no item. Entries that attach no click handler fall back to the default in ActionClicked:
        /// hide the view, mark this task completed and advance. Object initializers can set private
        /// flags and assign events with = because the table is built inside TaskItem.
        /// </summary>
        public static readonly IReadOnlyDictionary<Task, TaskItem> MainThread = new Dictionary<Task, TaskItem>
        {
            {Task.None, null},
            {
                Task.Task_00_Greeting,
                new TaskItem(Task.Task_00_Greeting, TaskViewType.TextTask, Location.Home, "task_00_greeting")
            },
            {
                Task.Task_01_MenuButtons,
                new TaskItem(Task.Task_01_MenuButtons, TaskViewType.HoleTask, Location.Home, "task_01_menu_buttons")
            },
            {
                Task.Task_01_01_MenuClick, new TaskItem(Task.Task_01_01_MenuClick, TaskViewType.ClickTask,
                    Location.Home, "task_01_01_menu_click")
                {
                    OnActionClicked = (view, callback) =>
                    {
                        // Opens the player state dialog and then switches the overlay to
                        // Task_01_05 with ShowTask, without marking this step completed.
                        // Task_01_05's click completes both steps and hides the PlayerStateDialog.
                        Object.FindObjectOfType<GameLocationViewController>().ShowPlayerStateDialog();

                        callback.ShowTask(Task.Task_01_05_MenuInfo);
                    }
                }
            },
            {
                Task.Task_01_05_MenuInfo, new TaskItem(Task.Task_01_05_MenuInfo, TaskViewType.HoleTask,
                    Location.Home, "task_01_05_menu_info")
                {
                    OnActionClicked = (view, callback) => SetTasksCompletedAndNotify<PlayerStateDialog>(callback, Task.Task_01_01_MenuClick, Task.Task_01_05_MenuInfo)
                }
            },
            {
                Task.Task_02_MainFieldCollect50, new TaskItem(Task.Task_02_MainFieldCollect50, TaskViewType.HoleTask,
                    Location.Home, "task_02_main_field_collect_50")
                {
                    OnActionClicked = (view, callback) => { },
                    OnManualPotatoCollected = (slot, count, currentCount, view, callback) =>
                    {
                        // currentCount is the running total passed by the caller, not the amount
                        // just collected. The step completes on the first manual collection that
                        // brings the total to 50 or more: with 48 and then 3 more, 51 passes; at
                        // 49 nothing happens. The empty click handler above means a click only
                        // hides the view.
                        if (currentCount >= 50)
                            SetTaskCompletedAndNotify(callback, Task.Task_02_MainFieldCollect50);
                    }
                }
            },
            {
                Task.Task_02_MainFieldCollect50Completed, new TaskItem(Task.Task_02_MainFieldCollect50Completed,
                    TaskViewType.TextTask, Location.Home, "task_02_01_main_field_collect_50_completed")
                {
                    OnTaskShown = (view, callback) =>
                        callback.SetTaskCompleted(Task.Task_02_MainFieldCollect50Completed, true),
                    OnActionClicked = (view, callback) => { callback.NextTask(); }
                }
            },
            {
                Task.Task_03_VegetableCollect, new TaskItem(Task.Task_03_VegetableCollect, TaskViewType.HoleTask,
                    Location.Home, "task_03_vegetable_collect")
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // Runs when the step is selected. If the player already owns a vegetable,
                        // the step is marked completed at once, without NextTask. Otherwise manual
                        // slot HomeManual024 is forced into an eggplant so there is something to
                        // collect. OnManualVegetableCollected then completes and advances on any
                        // collection, whatever the count.
                        if (PlayerState.GetVegetableCount() > 0)
                            callback.SetTaskCompleted(Task.Task_03_VegetableCollect, true);
                        else
                            Object.FindObjectOfType<ManualSlotGroupController>().ForceSetState(
                                PotatoSlot.HomeManual024, PotatoState.VegetableEggplant);
                    },
                    OnActionClicked = (view, callback) => { },
                    OnManualVegetableCollected = (slot, count, currentCount, view, callback) => SetTaskCompletedAndNotify(callback, Task.Task_03_VegetableCollect)
                }
            },
            {
                Task.Task_03_01_VegetableCollectCompleted, new TaskItem(
                    Task.Task_03_01_VegetableCollectCompleted, TaskViewType.TextTask, Location.Home,
                    "task_03_vegetable_collect_completed")
                {
                    OnTaskShown = (view, callback) =>
                        callback.SetTaskCompleted(Task.Task_03_01_VegetableCollectCompleted, true),
                    OnActionClicked = (view, callback) => { callback.NextTask(); }
                }
            },
            {
                Task.Task_04_AdditionalFieldsInfo, new TaskItem(Task.Task_04_AdditionalFieldsInfo,
                    TaskViewType.HoleTask, Location.Home, "task_04_additional_fields_info")
            },
            {
                Task.Task_05_TractorClick, new TaskItem(Task.Task_05_TractorClick, TaskViewType.ClickTask,
                    Location.Home, "task_05_tracktor_click")
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // If the tractor is already bought, both this step and its price follow-up
                        // are marked completed on selection, so the player is never sent to buy an
                        // owned item. Neither call advances with NextTask.
                        if (ShopUtils.IsPurchased(Purchase.HomeTractor))
                        {
                            callback.SetTaskCompleted(Task.Task_05_01_TractorPrice, true);
                            callback.SetTaskCompleted(Task.Task_05_TractorClick, true);
                        }
                    },
                    OnActionClicked = (view, callback) =>
                    {
                        // The buy dialog gets a null callback, so closing it here has no effect on
                        // task progress. ShowTask then moves to the price step, whose click
                        // completes both tractor steps and hides any ThreeButtonDialog.
                        Object.FindObjectOfType<GameLocationViewController>()
                            .ShowBuyItemDialog(Purchase.HomeTractor, null);

                        callback.ShowTask(Task.Task_05_01_TractorPrice);
                    }
                }
            },
            {
                Task.Task_05_01_TractorPrice, new TaskItem(Task.Task_05_01_TractorPrice, TaskViewType.TextTask,
                    Location.Home, "task_05_01_tractor_price")
                {
                    OnActionClicked = (view, callback) => SetTasksCompletedAndNotify<ThreeButtonDialog>(callback,
                        Task.Task_05_TractorClick, Task.Task_05_01_TractorPrice)
                }
            },
            {
                Task.Task_07_MarketInfo, new TaskItem(Task.Task_07_MarketInfo, TaskViewType.TextTask, Location.Market,
                    "task_07_market_info")
            },
            {
                Task.Task_08_MarketPrices, new TaskItem(Task.Task_08_MarketPrices, TaskViewType.HoleTask,
                    Location.Market, "task_08_market_prices")
            },
            {
                Task.Task_09_01_BeforeSellPotato, new TaskItem(Task.Task_09_01_BeforeSellPotato,
                    TaskViewType.TextTask, Location.Market, "task_09_01_before_sell_potato")
                {
                    OnActionClicked = (view, callback) => { },
                    OnPotatoSellDialogOpen = (view, callback) =>
                        callback.ShowTask(Task.Task_09_02_SellPotatoDialogOpened)
                }
            },
            {
                Task.Task_09_02_SellPotatoDialogOpened, new TaskItem(Task.Task_09_02_SellPotatoDialogOpened,
                    TaskViewType.HoleTask, Location.Market, "task_09_02_sell_potato_dialog_opened")
                {
                    OnActionClicked = (view, callback) => { },
                    OnPotatoSold = (count, price, view, callback) =>
                    {
                        // A sale of at least one potato completes both selling steps and advances.
                        // A zero-count sale only calls NextTask and leaves both steps incomplete.
                        if (count > 0)
                        {
                            // Task_09_01 is completed here rather than by its own click, because
                            // its click handler is empty and it only reacts to the sell dialog
                            // opening by showing this step.
                            callback.SetTaskCompleted(Task.Task_09_01_BeforeSellPotato, true);
                            SetTaskCompletedAndNotify(callback, Task.Task_09_02_SellPotatoDialogOpened);
                        }
                        else callback.NextTask();
                    }
                }
            },
            {
                Task.Task_09_03_PotatoSold, new TaskItem(Task.Task_09_03_PotatoSold,
                    TaskViewType.TextTask, Location.Market, "task_09_03_potato_sold")
                {
                    OnTaskShown = (view, callback) =>
                        callback.SetTaskCompleted(Task.Task_09_03_PotatoSold, true),
                    OnActionClicked = (view, callback) => { callback.NextTask(); }
                }
            },
            {
                Task.Task_10_OpenSellVegetable, new TaskItem(Task.Task_10_OpenSellVegetable,
                    TaskViewType.ClickTask, Location.Market, "task_10_open_sell_vegetable")
                {
                    OnActionClicked = (view, callback) =>
                    {
                        // Opens the vegetable sell dialog at the current vegetable price with no
                        // close callback, then shows the info step that explains it.
                        Object.FindObjectOfType<MarketLocationController>().ShowSellVegetableDialog(
                            MarketUtils.GetVegetablePrice(), null);
                        callback.ShowTask(Task.Task_10_01_VegetableInfo);
                    }
                }
            },
            {
                Task.Task_10_01_VegetableInfo, new TaskItem(Task.Task_10_01_VegetableInfo, TaskViewType.HoleTask,
                    Location.Market, "task_10_01_vegetable_info")
                {
                    OnActionClicked = (view, callback) =>
                    {
                        // Hides the first Dialog Unity finds, if any, before the path choice
                        // dialog opens. When none is found the null-conditional call does nothing.
                        var dialog = Object.FindObjectOfType<Dialog>();
                        dialog?.Hide();

                        // The three handlers decide the branch. The first completes the opening
                        // steps plus Task_11_DigPath and Task_11_01_DigPathEarnMoney, leaving
                        // Task_11_VegetablePath open. The second completes the opening steps plus
                        // Task_11_VegetablePath, leaving the dig steps open. The third only calls
                        // NextTask and completes nothing, so the opening steps stay open.
                        Object.FindObjectOfType<PotatoDialogsContainer>().ShowTaskPathDialog(
                            "task_10_choose_path_title", "task_10_choose_path_message",
                            "task_10_choose_path_sell",
                            "task_10_choose_path_dig", dlg =>
                            {
                                SetTasksCompletedAndNotify(callback, Task.Task_10_OpenSellVegetable,
                                    Task.Task_10_01_VegetableInfo, Task.Task_11_DigPath,
                                    Task.Task_11_01_DigPathEarnMoney);
                            }, dlg =>
                            {
                                SetTasksCompletedAndNotify(callback, Task.Task_10_OpenSellVegetable,
                                    Task.Task_10_01_VegetableInfo, Task.Task_11_VegetablePath);
                            }, delegate { callback.NextTask(); });
                    }
                }
            },
            {
                Task.Task_11_DigPath, new TaskItem(Task.Task_11_DigPath, TaskViewType.TextTask, Location.Market,
                    "task_11_dig_path")
            },
            {
                Task.Task_11_01_DigPathEarnMoney,
                new TaskItem(Task.Task_11_01_DigPathEarnMoney, false)
                {
                    OnActionClicked = (view, callback) => { },
                    OnPotatoSold = (count, price, view, callback) =>
                    {
                        // The money check runs on every potato sale, and the step completes once
                        // the balance reaches 500. For example, 480 followed by a sale that makes
                        // it 520 completes the step, while a balance of 499 does not.
                        if (PlayerState.GetMoneyCount() >= 500)
                            SetTaskCompletedAndNotify(callback, Task.Task_11_01_DigPathEarnMoney);
                    }
                }
            },
            {
                Task.Task_11_VegetablePath, new TaskItem(Task.Task_11_VegetablePath,
                    TaskViewType.ClickTask, Location.Market, "task_11_vegetable_path")
                {
                    _doubledShift = true,
                    OnActionClicked = (view, callback) =>
                    {
                        // The close callback advances only while the balance is still under 500,
                        // so closing the dialog short of the target moves on without completing.
                        // Reaching 500 through a sale completes the step via OnVegetableSold
                        // instead, and the close callback then does nothing.
                        Object.FindObjectOfType<MarketLocationController>().ShowSellVegetableDialog(
                            MarketUtils.GetVegetablePrice(), o =>
                        {
                            if (PlayerState.GetMoneyCount() < 500) callback.NextTask();
                        });
                    },
                    OnVegetableSold = (count, price, view, callback) =>
                    {
                        if (PlayerState.GetMoneyCount() >= 500)
                            SetTaskCompletedAndNotify(callback, Task.Task_11_VegetablePath);
                    }
                }
            },
            {
                Task.Task_12_TraktorBuyOpen, new TaskItem(Task.Task_12_TraktorBuyOpen, TaskViewType.ClickTask,
                    Location.Home, "task_12_traktor_buy_open")
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // Same early check as Task_05: an owned tractor marks both purchase steps
                        // completed on selection, without advancing.
                        if (ShopUtils.IsPurchased(Purchase.HomeTractor))
                        {
                            callback.SetTaskCompleted(Task.Task_12_01_TraktorBuyClick, true);
                            callback.SetTaskCompleted(Task.Task_12_TraktorBuyOpen, true);
                        }
                    },
                    OnActionClicked = (view, callback) =>
                    {
                        // The buy dialog's close callback advances only if the tractor is still
                        // not owned. Immediately after opening it, ShowTask points the player at
                        // the buy button step.
                        Object.FindObjectOfType<GameLocationViewController>()
                            .ShowBuyItemDialog(Purchase.HomeTractor, _ =>
                            {
                                if (!ShopUtils.IsPurchased(Purchase.HomeTractor)) callback.NextTask();
                            });
                        callback.ShowTask(Task.Task_12_01_TraktorBuyClick);
                    }
                }
            },
            {
                Task.Task_12_01_TraktorBuyClick, new TaskItem(Task.Task_12_01_TraktorBuyClick,
                    TaskViewType.ClickTask, Location.Home, "task_12_01_traktor_buy_click")
                {
                    _doubledShift = true,
                    OnActionClicked = (view, callback) =>
                    {
                        // Presses the positive button of the ThreeButtonDialog Unity finds on the
                        // player's behalf. Both tractor steps are then marked completed and the
                        // chain advances, whether or not that press completed a purchase.
                        Object.FindObjectOfType<ThreeButtonDialog>().OnPositiveClicked();

                        SetTasksCompletedAndNotify(callback, Task.Task_12_TraktorBuyOpen,
                            Task.Task_12_01_TraktorBuyClick);
                    }
                }
            },
            {
                Task.Task_13_OpenFieldUpgrades, new TaskItem(Task.Task_13_OpenFieldUpgrades,
                    TaskViewType.ClickTask, Location.Home, "task_13_open_field_upgrades")
                {
                    OnActionClicked = (view, callback) =>
                    {
                        // Opens the fields shop and shows the info step, whose click completes
                        // both steps and hides the CommonShopDialog.
                        Object.FindObjectOfType<GameLocationViewController>().ShowFieldsShopDialog();
                        callback.ShowTask(Task.Task_13_01_FieldUpgradesInfo);
                    }
                }
            },
            {
                Task.Task_13_01_FieldUpgradesInfo, new TaskItem(Task.Task_13_01_FieldUpgradesInfo,
                    TaskViewType.TextTask, Location.Home, "task_13_01_field_upgrades_info")
                {
                    OnActionClicked = (view, callback) => SetTasksCompletedAndNotify<CommonShopDialog>(callback, Task.Task_13_OpenFieldUpgrades, Task.Task_13_01_FieldUpgradesInfo)
                }
            },
            {
                Task.Task_13_02_OpenUpgrades, new TaskItem(Task.Task_13_02_OpenUpgrades,
                    TaskViewType.ClickTask, Location.Home, "task_13_02_open_upgrades")
                {
                    OnActionClicked = (view, callback) =>
                    {
                        // The upgrades walkthrough has three steps. This one opens the shop. The
                        // info step only moves on to the close step with ShowTask. The close step
                        // completes all three and hides the CommonShopDialog.
                        Object.FindObjectOfType<GameLocationViewController>().ShowUpgradesShopDialog();
                        callback.ShowTask(Task.Task_13_03_UpgradesInfo);
                    }
                }
            },
            {
                Task.Task_13_03_UpgradesInfo, new TaskItem(Task.Task_13_03_UpgradesInfo,
                    TaskViewType.TextTask, Location.Home, "task_13_03_upgrades_info")
                {
                    OnActionClicked = (view, callback) => { callback.ShowTask(Task.Task_13_04_CloseUpgrades); }
                }
            },
            {
                Task.Task_13_04_CloseUpgrades, new TaskItem(Task.Task_13_04_CloseUpgrades,
                    TaskViewType.ClickTask, Location.Home, "task_13_04_close_upgrades")
                {
                    OnActionClicked = (view, callback) => SetTasksCompletedAndNotify<CommonShopDialog>(callback,
                        Task.Task_13_02_OpenUpgrades, Task.Task_13_03_UpgradesInfo, Task.Task_13_04_CloseUpgrades)
                }
            },
            // -- Unlocking next location:
            {
                Task.Task_18_01_HomeLocationInfo, new TaskItem(Task.Task_18_01_HomeLocationInfo,
                    TaskViewType.TextTask, Location.Home, "task_18_01_home_location_info")
            },
            {
                Task.Task_18_02_EarnMoneyForField,
                new TaskItem(Task.Task_18_02_EarnMoneyForField, false)
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // On selection the step is marked completed, silently, if the balance
                        // already covers the HomeField1 price read from UpgradeShopItemsContainer.
                        // The same check runs after every potato or vegetable sale, where passing
                        // it also advances. If the price were 1000, a balance of 1000 would pass
                        // and 999 would not.
                        if (PlayerState.GetMoneyCount() >= UpgradeShopItemsContainer.Get(Purchase.HomeField1).Price)
                            callback.SetTaskCompleted(Task.Task_18_02_EarnMoneyForField, true);
                    },
                    OnPotatoSold = (count, price, view, callback) =>
                    {
                        // Rechecked after each potato sale, using the price looked up on each
                        // call.
                        if (PlayerState.GetMoneyCount() >= UpgradeShopItemsContainer.Get(Purchase.HomeField1).Price)
                            SetTaskCompletedAndNotify(callback, Task.Task_18_02_EarnMoneyForField);
                    },
                    OnVegetableSold = (count, price, view, callback) =>
                    {
                        // Same check for vegetable sales, so either kind of income can finish the
                        // step.
                        if (PlayerState.GetMoneyCount() >= UpgradeShopItemsContainer.Get(Purchase.HomeField1).Price)
                            SetTaskCompletedAndNotify(callback, Task.Task_18_02_EarnMoneyForField);
                    }
                }
            },
            {
                Task.Task_18_03_OpenFieldUpgrades, new TaskItem(Task.Task_18_03_OpenFieldUpgrades,
                    TaskViewType.ClickTask, Location.Home, "task_18_03_open_field_upgrades")
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // Completes on selection when HomeField1 is already owned. Otherwise a
                        // click only opens the fields shop, and completion waits for a purchase
                        // report.
                        if (ShopUtils.IsPurchased(Purchase.HomeField1))
                            callback.SetTaskCompleted(Task.Task_18_03_OpenFieldUpgrades, true);
                    },
                    OnActionClicked = (view, callback) =>
                    {
                        Object.FindObjectOfType<GameLocationViewController>().ShowFieldsShopDialog();
                    },
                    OnPurchaseCompleted = (purchase, view, callback) =>
                    {
                        // Purchases of anything other than HomeField1 are ignored and leave the
                        // step open. A match completes the step, hides the shop dialog and
                        // advances.
                        if (purchase == Purchase.HomeField1)
                            SetTasksCompletedAndNotify<CommonShopDialog>(callback, Task.Task_18_03_OpenFieldUpgrades);
                    }
                }
            },
            {
                Task.Task_18_04_FieldInfo, new TaskItem(Task.Task_18_04_FieldInfo, TaskViewType.TextTask,
                    Location.Home, "task_18_04_field_info")
            },
            // -- Unlocking next field:
            {
                Task.Task_19_NeedMoneyForField, new TaskItem(Task.Task_19_NeedMoneyForField, TaskViewType.TextTask,
                    Location.Home, "task_19_need_money_for_field")
            },
            {
                Task.Task_19_01_EarnMoneyForSeedField,
                new TaskItem(Task.Task_19_01_EarnMoneyForSeedField, false)
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // Same affordability pattern as Task_18_02, but against the HomeSeedField1
                        // price.
                        if (PlayerState.GetMoneyCount() >=
                            UpgradeShopItemsContainer.Get(Purchase.HomeSeedField1).Price)
                            callback.SetTaskCompleted(Task.Task_19_01_EarnMoneyForSeedField, true);
                    },
                    OnPotatoSold = (count, price, view, callback) =>
                    {
                        // Rechecked after each potato sale.
                        if (PlayerState.GetMoneyCount() >=
                            UpgradeShopItemsContainer.Get(Purchase.HomeSeedField1).Price)
                            SetTaskCompletedAndNotify(callback, Task.Task_19_01_EarnMoneyForSeedField);
                    },
                    OnVegetableSold = (count, price, view, callback) =>
                    {
                        // Rechecked after each vegetable sale.
                        if (PlayerState.GetMoneyCount() >=
                            UpgradeShopItemsContainer.Get(Purchase.HomeSeedField1).Price)
                            SetTaskCompletedAndNotify(callback, Task.Task_19_01_EarnMoneyForSeedField);
                    }
                }
            },
            {
                Task.Task_19_02_OpenFieldUpgrades, new TaskItem(Task.Task_19_02_OpenFieldUpgrades,
                    TaskViewType.ClickTask, Location.Home, "task_19_02_open_field_upgrades")
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // Completes on selection when the seed field is already owned.
                        if (ShopUtils.IsPurchased(Purchase.HomeSeedField1))
                            callback.SetTaskCompleted(Task.Task_19_02_OpenFieldUpgrades, true);
                    },
                    OnActionClicked = (view, callback) =>
                    {
                        // Unlike Task_18_03, the click also rechecks ownership right after opening
                        // the shop. If the seed field is already owned, the step completes and the
                        // shop it just opened is hidden again.
                        Object.FindObjectOfType<GameLocationViewController>().ShowFieldsShopDialog();
                        if (ShopUtils.IsPurchased(Purchase.HomeSeedField1))
                            SetTasksCompletedAndNotify<CommonShopDialog>(callback,
                                Task.Task_19_02_OpenFieldUpgrades);
                    },
                    OnPurchaseCompleted = (purchase, view, callback) =>
                    {
                        // A HomeSeedField1 purchase completes the step, hides the shop and
                        // advances; other purchases are ignored.
                        if (purchase == Purchase.HomeSeedField1)
                            SetTasksCompletedAndNotify<CommonShopDialog>(callback,
                                Task.Task_19_02_OpenFieldUpgrades);
                    }
                }
            },
            {
                Task.Task_19_03_SeedFieldInfo, new TaskItem(Task.Task_19_03_SeedFieldInfo, TaskViewType.TextTask,
                    Location.Home, "task_19_03_seed_field_info")
            },
            // -- Gift fertiliser
            {
                Task.Task_21_EffectAuto,
                new TaskItem(Task.Task_21_EffectAuto, TaskViewType.HoleTask, Location.Home, "task_21_effect_auto")
                    {_forceMirror = true}
            },
            {
                Task.Task_21_01_EffectX2,
                new TaskItem(Task.Task_21_01_EffectX2, TaskViewType.HoleTask, Location.Home, "task_21_01_effect_x2")
                    {_forceMirror = true}
            },
            {
                Task.Task_22_FertiliserGift, new TaskItem(Task.Task_22_FertiliserGift, TaskViewType.TextTask,
                    Location.Home, "task_22_fertiliser_gift")
                {
                    OnActionClicked = (view, callback) =>
                    {
                        // Grants 10 fertiliser through FertiliserUtils, then passes the same
                        // amount, with true, to the location view. Each click of this step runs
                        // this once before completing and advancing.
                        FertiliserUtils.AddCount(10);

                        Object.FindObjectOfType<GameLocationViewController>().AddFertiliserCount(10, true);
                        SetTaskCompletedAndNotify(callback, Task.Task_22_FertiliserGift);
                    }
                }
            },
            {
                Task.Task_22_01_FertiliserUse, new TaskItem(Task.Task_22_01_FertiliserUse,
                    TaskViewType.HoleTask, Location.Home, "task_22_01_fertiliser_use")
                {
                    OnActionClicked = (view, callback) => { },
                    OnFertiliserUsed = (slot, view, callback) => SetTasksCompletedAndNotify<CommonShopDialog>(callback, Task.Task_22_01_FertiliserUse)
                }
            },
            {
                Task.Task_22_02_FertiliserUsed, new TaskItem(Task.Task_22_02_FertiliserUsed, TaskViewType.TextTask,
                    Location.Home, "task_22_02_fertiliser_used")
                {
                    OnTaskShown = (view, callback) =>
                        callback.SetTaskCompleted(Task.Task_22_02_FertiliserUsed, true),
                    OnActionClicked = (view, callback) => { callback.NextTask(); }
                }
            },
            {
                Task.Task_23_WaitForRipeField, new TaskItem(Task.Task_23_WaitForRipeField, false)
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // Completes and advances at once if any of the three home fields is in a
                        // final state, judged by looking up the state item for each slot's current
                        // state. Otherwise it waits for OnRipeField, which completes on any ripe
                        // report without checking the slot.
                        if
                        (
                            PotatoStateItemsContainer.Get(PotatoGrowUtils.GetSlotState(PotatoSlot.HomeField01)).Final ||
                            PotatoStateItemsContainer.Get(PotatoGrowUtils.GetSlotState(PotatoSlot.HomeField02)).Final ||
                            PotatoStateItemsContainer.Get(PotatoGrowUtils.GetSlotState(PotatoSlot.HomeField03)).Final
                        )
                            SetTasksCompletedAndNotify<CommonShopDialog>(callback,
                                Task.Task_23_WaitForRipeField);
                    },
                    OnActionClicked = (view, callback) => { },
                    OnRipeField = (slot, view, callback) => SetTasksCompletedAndNotify<CommonShopDialog>(callback, Task.Task_23_WaitForRipeField)
                }
            },
            {
                Task.Task_23_FieldRipeInfo, new TaskItem(Task.Task_23_FieldRipeInfo,
                    TaskViewType.TextTask, Location.Home, "task_23_field_ripe_info")
            },
            {
                Task.Task_24_Final,
                new TaskItem(Task.Task_24_Final, TaskViewType.TextTask, Location.Home, "task_24_final")
            },
            // -- Bad field
            {
                Task.Task_25_WaitBadField,
                new TaskItem(Task.Task_25_WaitBadField, false)
                {
                    OnFieldWentWrong = (slot, view, callback) =>
                    {
                        // first we will show message about bad fields
                        callback.SetTaskCompleted(Task.Task_25_02_BadFieldInfo, false);

                        // The info step was just reset to not completed so it can be shown for
                        // this field. This finds the location whose slot groups contain the group
                        // of the reported slot. First throws if no location owns that group.
                        var location = LocationItemsContainer.GetAll()
                            .First(item => item.PotatoSlotGroups.Contains(PotatoSlotGroupsContainer.Get(slot).Group))
                            .Location;

                        // The location currently on screen; comparing it with the field's location
                        // decides whether the player must travel first.
                        var currentLocation = UnityEngine.Object.FindObjectOfType<GameLocationViewController>().Location;
                        if (location == currentLocation) MainThread[Task.Task_25_02_BadFieldInfo]._targetLocation = location;
                        // Same location: the "go" step is completed together with the waiting
                        // step, so the chain skips straight to the info step here.
                        if (location == currentLocation)
                        {
                            SetTasksCompletedAndNotify(callback, Task.Task_25_WaitBadField,
                                Task.Task_25_01_BadFieldGo);
                        }
                        else
                        {
                            // Different location: the "go" message is aimed at the current
                            // location and the info step at the field's location. Only the waiting
                            // step is completed, so the "go" step stays open.
                            MainThread[Task.Task_25_01_BadFieldGo]._targetLocation = currentLocation;
                            MainThread[Task.Task_25_02_BadFieldInfo]._targetLocation = location;
                            SetTaskCompletedAndNotify(callback, Task.Task_25_WaitBadField);
                        }
                    }
                }
            },
            {
                Task.Task_25_01_BadFieldGo, new TaskItem(Task.Task_25_01_BadFieldGo,
                    TaskViewType.TextTask, Location.None, "task_25_01_bad_field_go")
                {
                    OnTaskShown = (view, callback) =>
                        callback.SetTaskCompleted(Task.Task_25_01_BadFieldGo, true),
                    OnActionClicked = (view, callback) => { callback.NextTask(); }
                }
            },
            {
                Task.Task_25_02_BadFieldInfo, new TaskItem(Task.Task_25_02_BadFieldInfo,
                    TaskViewType.ClickTask, Location.None, "task_25_02_bad_field_info")
                {
                    OnTaskChosen = (view, callback) =>
                    {
                        // If no TaskAnchor in the scene is tied to this step, there is nothing to
                        // point at. The chain is then reset: the waiting and "go" steps are marked
                        // not completed, which reopens the wait for a later bad field, and this
                        // step is marked completed. No NextTask is called here.
                        if (GameObject.FindObjectsOfType<TaskAnchor>().Count(a => a.Task == Task.Task_25_02_BadFieldInfo) == 0)
                        {
                            callback.SetTaskCompleted(Task.Task_25_WaitBadField, false);
                            callback.SetTaskCompleted(Task.Task_25_01_BadFieldGo, false);
                            callback.SetTaskCompleted(Task.Task_25_02_BadFieldInfo, true);
                        }
                    },
                    OnActionClicked = (view, callback) =>
                    {
                        // second we will change the state of bad field
                        SetTaskCompletedAndNotify(callback, Task.Task_25_02_BadFieldInfo);

                        // Completion is recorded and the chain advanced before healing. The heal
                        // targets the first field view found in a rotten or infected state, and
                        // First throws if there is none.
                        var badFieldView = GameObject.FindObjectsOfType<PotatoFieldView>().First(fieldView => fieldView.StateItem.StateType == PotatoStateType.Rotten || fieldView.StateItem.StateType == PotatoStateType.Infected);
                        UnityEngine.Object.FindObjectOfType<GrowPotatoController>().HealField(badFieldView);
                    }
                }
            },
            {
                Task.Task_25_03_WaitForBadFieldHealed, new TaskItem(Task.Task_25_03_WaitForBadFieldHealed, false)
                {
                    OnFieldHealed = (slot, view, callback) =>
                    {
                        // third we will show message about field healed
                        var currentLocation = UnityEngine.Object.FindObjectOfType<GameLocationViewController>().Location;
                        // The healed message is aimed at whichever location is on screen when the
                        // heal is reported, replacing its Home default. The waiting step is then
                        // completed and the chain advances.
                        MainThread[Task.Task_25_04_BadFieldHealed]._targetLocation = currentLocation;
                        SetTasksCompletedAndNotify(callback, Task.Task_25_03_WaitForBadFieldHealed);
                    }
                }
            },
            {
                Task.Task_25_04_BadFieldHealed, new TaskItem(Task.Task_25_04_BadFieldHealed,
                    TaskViewType.TextTask, Location.Home, "task_25_04_bad_field_healed")
                {
                    OnTaskShown = (view, callback) =>
                        callback.SetTaskCompleted(Task.Task_25_04_BadFieldHealed, true),
                    OnActionClicked = (view, callback) => { callback.NextTask(); }
                }
            }
        };
        
        /// <summary>
        /// Forest chain: two text steps for the Forest location, with the same Task.None-to-null
        /// entry as MainThread. Neither attaches a handler, so clicks use the default completion.
        /// </summary>
        public static readonly IReadOnlyDictionary<Task, TaskItem> ForestThread = new Dictionary<Task, TaskItem>
        {
            {Task.None, null},
            {
                Task.Task_15_ForestInfo,
                new TaskItem(Task.Task_15_ForestInfo, TaskViewType.TextTask, Location.Forest, "task_15_forest_info")
            },
            {
                Task.Task_15_01_ForestInfo, new TaskItem(Task.Task_15_01_ForestInfo, TaskViewType.TextTask,
                    Location.Forest, "task_15_01_forest_info")
            }
        };
        
        /// <summary>
        /// Syberia chain, built the same way as the Forest chain.
        /// </summary>
        public static readonly IReadOnlyDictionary<Task, TaskItem> SyberiaThread = new Dictionary<Task, TaskItem>
        {
            {Task.None, null},
            {
                Task.Task_16_SyberiaInfo,
                new TaskItem(Task.Task_16_SyberiaInfo, TaskViewType.TextTask, Location.Syberia,
                    "task_16_syberia_info")
            },
            {
                Task.Task_16_01_SyberiaInfo, new TaskItem(Task.Task_16_01_SyberiaInfo, TaskViewType.TextTask,
                    Location.Syberia, "task_16_01_syberia_info")
            }
        };
        
        /// <summary>
        /// Mars chain, built the same way as the Forest chain.
        /// </summary>
        public static readonly IReadOnlyDictionary<Task, TaskItem> MarsThread = new Dictionary<Task, TaskItem>
        {
            {Task.None, null},
            {
                Task.Task_17_MarsInfo,
                new TaskItem(Task.Task_17_MarsInfo, TaskViewType.TextTask, Location.Mars, "task_17_mars_info")
            },
            {
                Task.Task_17_01_MarsInfo, new TaskItem(Task.Task_17_01_MarsInfo, TaskViewType.TextTask,
                    Location.Mars, "task_17_01_mars_info")
            }
        };

        /// <summary>
        /// Each handler type ends with the view and the callback; any leading parameters carry the
        /// data of the game event being forwarded.
        /// </summary>
        public delegate void TaskChosenHandler(TaskView view, ITaskCallback callback);

        public delegate void TaskShownHandler(TaskView view, ITaskCallback callback);

        public delegate void ActionClickedHandler(TaskView view, ITaskCallback callback);

        /// <summary>
        /// collectedCount and currentCount are long. The Task_02 handler on the manual variant
        /// compares currentCount against its target of 50.
        /// </summary>
        public delegate void PotatoCollectHandler(long collectedCount, long currentCount, TaskView view,
            ITaskCallback callback);

        /// <summary>
        /// Receives the bought item; the shop steps compare it with the one field they wait for.
        /// </summary>
        public delegate void PurchaseCompletedHandler(Purchase purchase, TaskView view,
            ITaskCallback callback);

        public delegate void LocationPurchasedHandler(Location location, TaskView view, ITaskCallback callback);

        /// <summary>
        /// Adds the slot to the collect data so a handler can tell which manual slot produced the
        /// potatoes.
        /// </summary>
        public delegate void ManualPotatoCollectedHandler(PotatoSlot slot, long collectedCount, long currentCount,
            TaskView view,
            ITaskCallback callback);

        /// <summary>
        /// Same shape as the manual potato handler, used when a vegetable is collected by hand.
        /// </summary>
        public delegate void ManualVegetableCollectedHandler(PotatoSlot slot, long collectedCount, long currentCount,
            TaskView view,
            ITaskCallback callback);

        public delegate void FieldPotatoCollectedHandler(PotatoSlot slot, long potatoCount, TaskView view,
            ITaskCallback callback);

        public delegate void PotatoSellDialogOpenHandler(TaskView view, ITaskCallback callback);

        /// <summary>
        /// Counts are long and price is a float. The shown sell handlers read only the count or the
        /// player's balance, never the price.
        /// </summary>
        public delegate void PotatoSoldHandler(long potatoCount, float price, TaskView view,
            ITaskCallback callback);

        /// <summary>
        /// Same shape as the potato sale handler, for vegetables.
        /// </summary>
        public delegate void VegetableSoldHandler(long vegetableCount, float price, TaskView view,
            ITaskCallback callback);

        public delegate void FertiliserUsedHandler(PotatoSlot slot, TaskView view, ITaskCallback callback);

        /// <summary>
        /// Shared slot-based shape also used by the fertiliser, bad-field and heal events.
        /// </summary>
        public delegate void RipeFieldHandler(PotatoSlot slot, TaskView view, ITaskCallback callback);

        public delegate void FieldWentWrongHandler(PotatoSlot slot, TaskView view, ITaskCallback callback);

        public delegate void FieldHealedHandler(PotatoSlot slot, TaskView view, ITaskCallback callback);

        /// <summary>
        /// Field-like events. Inside this class the table initializers assign them with =, setting
        /// the handler directly. Forwarding methods skip a null event, except OnActionClicked,
        /// whose absence triggers the default completion.
        /// </summary>
        public event TaskChosenHandler OnTaskChosen;
        public event TaskShownHandler OnTaskShown;
        /// <summary>
        /// Several entries assign an empty lambda here only to block the default completion. A
        /// click then just hides the view, and the step waits for a game event instead.
        /// </summary>
        public event ActionClickedHandler OnActionClicked;
        public event PotatoCollectHandler OnPotatoCollected;
        /// <summary>
        /// Raised through UpgradePurchased.
        /// </summary>
        public event PurchaseCompletedHandler OnPurchaseCompleted;
        public event LocationPurchasedHandler OnLocationPurchased;
        public event ManualPotatoCollectedHandler OnManualPotatoCollected;
        public event ManualVegetableCollectedHandler OnManualVegetableCollected;
        public event FieldPotatoCollectedHandler OnFieldPotatoCollected;
        public event PotatoSellDialogOpenHandler OnPotatoSellDialogOpen;
        public event PotatoSoldHandler OnPotatoSold;
        public event VegetableSoldHandler OnVegetableSold;
        public event FertiliserUsedHandler OnFertiliserUsed;
        public event RipeFieldHandler OnRipeField;
        /// <summary>
        /// Only the Task_25 waiting step handles this, and its handler rewrites target locations on
        /// other shared entries.
        /// </summary>
        public event FieldWentWrongHandler OnFieldWentWrong;
        public event FieldHealedHandler OnFieldHealed;

        /// <summary>
        /// Constructor for steps that show a view. formatData defaults to null and is replaced by
        /// an empty array, so FormatData never returns null.
        /// </summary>
        public TaskItem(Task task, TaskViewType taskViewType, Location targetLocation, string textKey,
            object[] formatData = null)
        {
            _task = task;
            _taskViewType = taskViewType;
            _targetLocation = targetLocation;
            _textKey = textKey;
            // Falls back to an empty array when no format data is given.
            _formatData = formatData ?? new object[] { };
            _visible = true;
        }

        /// <summary>
        /// Constructor for hidden steps that only listen to game events: no view type,
        /// Location.None, empty text and not visible.
        /// </summary>
        public TaskItem(Task task, bool reward = false)
        {
            _task = task;
            _taskViewType = TaskViewType.None;
            _targetLocation = Location.None;
            _textKey = string.Empty;
            _formatData = new object[] { };
            _reward = reward;
            // Marks the step as invisible, which Visible reports to callers.
            _visible = false;
        }

        public Task Task => _task;
        public TaskViewType TaskViewType => _taskViewType;
        /// <summary>
        /// Can change at runtime, since the Task_25 handlers write _targetLocation on shared
        /// entries.
        /// </summary>
        public Location TargetLocation => _targetLocation;
        public string TextKey => _textKey;
        /// <summary>
        /// Returns the stored array.
        /// </summary>
        public object[] FormatData => _formatData;
        public bool Reward => _reward;
        public bool Visible => _visible;
        public bool FixPosition => _fixPosition;
        public bool ForceMirror => _forceMirror;
        public bool DoubledShift => _doubledShift;

        /// <summary>
        /// Records the completion before calling NextTask, so the step is already marked done when
        /// the callback advances.
        /// </summary>
        private static void SetTaskCompletedAndNotify(ITaskCallback callback, Task task)
        {
            callback.SetTaskCompleted(task, true);
            callback.NextTask();
        }

        /// <summary>
        /// Marks each given task completed in argument order without advancing; an empty argument
        /// list does nothing.
        /// </summary>
        private static void SetTasksCompleted(ITaskCallback callback, params Task[] tasks)
        {
            foreach (var task in tasks) callback.SetTaskCompleted(task, true);
        }

        /// <summary>
        /// Batch form: all listed tasks are marked completed first, then NextTask runs once.
        /// </summary>
        private static void SetTasksCompletedAndNotify(ITaskCallback callback, params Task[] tasks)
        {
            SetTasksCompleted(callback, tasks);
            callback.NextTask();
        }

        /// <summary>
        /// Same as the batch form, but between marking and advancing it hides one dialog of type T
        /// found by FindObjectOfType. If none is found, the hide is skipped.
        /// </summary>
        private static void SetTasksCompletedAndNotify<T>(ITaskCallback callback, params Task[] tasks) where T : Dialog
        {
            SetTasksCompleted(callback, tasks);
            // FindObjectOfType returns a single object, so at most one open dialog of type T is
            // hidden.
            var dialog = Object.FindObjectOfType<T>();
            if (dialog != null) dialog.Hide();
            callback.NextTask();
        }

        /// <summary>
        /// Called when the controller selects this step. A TaskController is passed where the
        /// handler expects ITaskCallback. Most of these handlers mark the step completed in
        /// advance, without NextTask, when its goal is already met.
        /// </summary>
        public void TaskChosen(TaskView currentTaskView, TaskController taskController)
        {
            OnTaskChosen?.Invoke(currentTaskView, taskController);
        }

        /// <summary>
        /// Called once the view is shown. Several text steps use it to mark themselves completed at
        /// once, so their click only needs NextTask.
        /// </summary>
        public void TaskShown(TaskView view, ITaskCallback callback)
        {
            OnTaskShown?.Invoke(view, callback);
        }

        /// <summary>
        /// Click path: hide the view first while _autoDismiss is set, then run the step's handler.
        /// With no handler the step completes itself and advances.
        /// </summary>
        public void ActionClicked(TaskView view, ITaskCallback callback)
        {
            if (_autoDismiss) view.Hide();
            if (OnActionClicked != null) OnActionClicked.Invoke(view, callback);
            else SetTaskCompletedAndNotify(callback, _task);
        }

        public void PotatoCollected(long collectedCount, long currentCount, TaskView view, ITaskCallback callback)
        {
            // Forwards a collect report; no shown entry handles this event, so it reaches only
            // handlers attached elsewhere.
            OnPotatoCollected?.Invoke(collectedCount, currentCount, view, callback);
        }

        public void UpgradePurchased(Purchase purchase, TaskView view, ITaskCallback callback)
        {
            // Forwards to OnPurchaseCompleted. The Task_18_03 and Task_19_02 handlers compare the
            // purchase with the field they wait for.
            OnPurchaseCompleted?.Invoke(purchase, view, callback);
        }

        public void LocationPurchased(Location location, TaskView view, ITaskCallback callback)
        {
            // Forwards a location purchase to the step's handler; steps without one ignore it.
            OnLocationPurchased?.Invoke(location, view, callback);
        }

        public void ManualPotatoCollected(PotatoSlot slot, long collectedCount, long currentCount, TaskView view,
            ITaskCallback callback)
        {
            // Drives Task_02, which compares currentCount against 50.
            OnManualPotatoCollected?.Invoke(slot, collectedCount, currentCount, view, callback);
        }

        public void ManualVegetableCollected(PotatoSlot slot, long collectedCount, long currentCount, TaskView view,
            ITaskCallback callback)
        {
            // Drives Task_03, which completes on any vegetable collection.
            OnManualVegetableCollected?.Invoke(slot, collectedCount, currentCount, view, callback);
        }

        public void FieldPotatoCollected(PotatoSlot slot, long potatoCount, TaskView view, ITaskCallback callback)
        {
            // Forwards a field collection report; steps without a handler ignore it.
            OnFieldPotatoCollected?.Invoke(slot, potatoCount, view, callback);
        }

        public void PotatoSellDialogOpen(TaskView view, ITaskCallback callback)
        {
            // Drives Task_09_01, which moves on to the sell dialog step when the dialog opens.
            OnPotatoSellDialogOpen?.Invoke(view, callback);
        }

        public void PotatoSold(long potatoCount, float price, TaskView view, ITaskCallback callback)
        {
            // Drives the steps that wait on potato sales: Task_09_02 by count, and Task_11_01,
            // Task_18_02 and Task_19_01 by balance.
            OnPotatoSold?.Invoke(potatoCount, price, view, callback);
        }

        public void VegetableSold(long vegetableCount, float price, TaskView view, ITaskCallback callback)
        {
            // Drives the vegetable path step and the two field affordability steps.
            OnVegetableSold?.Invoke(vegetableCount, price, view, callback);
        }

        public void FertiliserUsed(PotatoSlot slot, TaskView view, ITaskCallback callback)
        {
            // Drives Task_22_01, which completes on any fertiliser use and also hides a
            // CommonShopDialog if one is found.
            OnFertiliserUsed?.Invoke(slot, view, callback);
        }

        public void RipeField(PotatoSlot slot, TaskView view, ITaskCallback callback)
        {
            // Drives Task_23_WaitForRipeField.
            OnRipeField?.Invoke(slot, view, callback);
        }

        public void FieldWentWrong(PotatoSlot slot, TaskView view, ITaskCallback callback)
        {
            // Drives Task_25_WaitBadField, which routes the player to the field's location before
            // the info step.
            OnFieldWentWrong?.Invoke(slot, view, callback);
        }

        public void FieldHealed(PotatoSlot slot, TaskView view, ITaskCallback callback)
        {
            // Drives Task_25_03, which aims the healed message at the current location before
            // advancing.
            OnFieldHealed?.Invoke(slot, view, callback);
        }

        /// <summary>
        /// Interface through which handlers steer progress. It is implemented outside this class
        /// and passed into every forwarding method.
        /// </summary>
        public interface ITaskCallback
        {
            /// <summary>
            /// Handlers call this after marking steps, or on their own when a step ends without
            /// completing.
            /// </summary>
            void NextTask();
            /// <summary>
            /// Switches the overlay to a named step without marking the current one completed; the
            /// chain later completes both together.
            /// </summary>
            void ShowTask(Task task);
            /// <summary>
            /// Also called with false, as the bad-field steps do, to clear a completion so a step
            /// can run again.
            /// </summary>
            void SetTaskCompleted(Task task, bool completed);
        }
    }
}
