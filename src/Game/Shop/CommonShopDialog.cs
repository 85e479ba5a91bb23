/*
 * Runs a shop dialog that acts as the adapter for a TypedListView, showing upgrade items and
 * premium items in one list. Setup copies both item lists and calls UpdateItems. UpdateItems sorts
 * the upgrades by availability and then places premium items between them. The list view then
 * pulls the count, view types and item binding through the adapter methods. Upgrade purchases are
 * paid with in-game money, recorded, and counted by the task and achievement controllers. The
 * upgrade sound for each purchase is held back until the dialog hides. Premium purchases go
 * through PremPurchaseHelper and refresh the list on success.
 */
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Game.Tasks.Achievements;
using static Branovia.PotatoBaron.Library.Common.Context;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.View;
using Branovia.PotatoBaron.Shop;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Shop.View;

namespace Branovia.PotatoBaron.Game.Shop
{
    public class CommonShopDialog : Dialog, TypedListView.IListAdapter
    {
        /// <summary>
        /// DataHelper key that is set to 1 once the user accepts the rate prompt; while it reads 0
        /// the prompt can appear again.
        /// </summary>
        private const string RatedPref = "CommonShopDialog_rated";

        private const int UpgradeItemViewType = 0;
        private const int PremItemViewType = 1;

        [SerializeField] private TypedListView _listView;
        [SerializeField] private CounterText _moneyText;

        private TaskController _taskController;
        private AchievementsController _achievementsController;

        /// <summary>
        /// Upgrades whose purchase can trigger the rate prompt.
        /// </summary>
        private readonly Purchase[] RatePurchases = new Purchase[]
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
            Purchase.MarsSeedPotato,
        };

        private readonly List<UpgradeShopItem> _upgradeItems = new List<UpgradeShopItem>();
        private readonly List<PremShopItem> _premItems = new List<PremShopItem>();

        /// <summary>
        /// The list the list view actually shows: upgrades sorted by UpdateItems, with premium
        /// items inserted between them.
        /// </summary>
        private readonly List<ShopItem> _sortedItems = new List<ShopItem>();
        /// <summary>
        /// Upgrades bought while the dialog is open; Hide plays one sound for each, in the order
        /// they were bought.
        /// </summary>
        private readonly List<ShopItem> _recentlyPurchasedItems = new List<ShopItem>();

        protected override void Start()
        {
            base.Start();

            _listView.SetAdapter(this);
            _taskController = FindObjectOfType<TaskController>();
            _achievementsController = FindObjectOfType<AchievementsController>();
            // The first money value is set without animation; later updates after purchases
            // animate.
            UpdateMoneyCount(animated: false);
        }

        /// <summary>
        /// Returns this so the call can be chained on the dialog; the inputs are copied, so later
        /// changes to the caller's lists do not affect the dialog.
        /// </summary>
        public CommonShopDialog Setup(List<UpgradeShopItem> upgradeItems, List<PremShopItem> premItems)
        {
            _upgradeItems.Clear();
            _upgradeItems.AddRange(upgradeItems);

            _premItems.Clear();
            _premItems.AddRange(premItems);

            UpdateItems();

            return this;
        }

        public override void Hide()
        {
            foreach (ShopItem item in _recentlyPurchasedItems)
            {
                PlaySoundForUpgradeItem(item);
            }
            base.Hide();
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the dialog's own list.
        /// </summary>
        public List<UpgradeShopItem> GetShopItems()
        {
            return new List<UpgradeShopItem>(_upgradeItems);
        }

        public int GetItemsCount()
        {
            return _sortedItems.Count;
        }

        /// <summary>
        /// Any item that is neither an upgrade nor a premium item throws a SystemException, so
        /// _sortedItems must hold only those two types.
        /// </summary>
        public int GetViewTypeNumber(int position)
        {
            if (_sortedItems[position] is UpgradeShopItem)
            {
                return UpgradeItemViewType;
            }
            else if (_sortedItems[position] is PremShopItem)
            {
                return PremItemViewType;
            }
            else
            {
                throw new SystemException();
            }
        }

        /// <summary>
        /// Handlers are set again on every bind, because the list view may reuse one item object
        /// for different positions.
        /// </summary>
        public void SetupView(int position, int type, GameObject itemObject)
        {
            switch (type)
            {
                case UpgradeItemViewType:
                    {
                        UpgradeShopItemView view = itemObject.GetComponent<UpgradeShopItemView>();
                        view.SetBuyHandler(OnBuyUpgadeItemClicked);
                        view.SetBlockedHandler(OnBlockedUpgradeItemClicked);
                        view.SetShopItem((UpgradeShopItem)_sortedItems[position]);
                    }
                    break;

                case PremItemViewType:
                    {
                        PremShopItemView view = itemObject.GetComponent<PremShopItemView>();
                        view.SetBuyHandler(OnBuyPremItemClicked);
                        view.SetShopItem((PremShopItem)_sortedItems[position]);
                    }
                    break;
            }
        }

        private void OnBlockedUpgradeItemClicked(UpgradeShopItem item)
        {
            // The message receives one format argument: the localized names of the item's missing
            // dependencies, joined with ", ".
            FindObjectOfType<DialogsContainer>().ShowOneButtonDialog("shop_dialog_blocked_title", null, "shop_dialog_blocked_message", new object[]
            {
                string.Join(", ", UpgradeShopItemsContainer.Get(item.Purchase).GetMissingDepencies().Select(p => LocaleHelper.GetText(UpgradeShopItemsContainer.Get(p).NameKey)).ToArray())
            });
        }

        private void OnBuyUpgadeItemClicked(UpgradeShopItem item)
        {
            // The check uses >=, so spending down to exactly zero is allowed; for example, 100
            // money and a price of 100 buys the item and leaves 0.
            if (PlayerState.GetMoneyCount() >= item.Price)
            {
                PlayerState.AppendMoneyCount(-item.Price);
                ShopUtils.SetPurchasedOrAdd(item, true);
                // Re-sorting here moves the bought item into the purchased group at the end of the
                // list.
                UpdateItems();
                UpdateMoneyCount();

                _recentlyPurchasedItems.Add(item);

                _taskController.OnUpgradePurchased(item.Purchase);
                _achievementsController.OnPurchaseCompleted(FindObjectOfType<GameLocationViewController>().Location, item.Purchase);

                AnalyticsUtils.SendInGamePurchase(item);

                // The pref is set only inside the confirm action, so declining the prompt lets it
                // appear again after the next qualifying purchase.
                if (RatePurchases.Contains(item.Purchase) && DataHelper.GetLong(RatedPref) == 0)
                {
                    FindObjectOfType<PotatoDialogsContainer>().ShowTwoButtonsDialog("rate_dialog_title", "rate_dialog_message", () =>
                    {
                        AnalyticsUtils.SendRateOpened();
                        DataHelper.SetLong(RatedPref, 1);
                        Application.OpenURL(PConstants.GameUrl);
                    });
                }
            }
            else
            {
                FindObjectOfType<PotatoDialogsContainer>().ShowToast("no_enough_money");
            }
        }

        private void OnBuyPremItemClicked(PremShopItem item)
        {
            AnalyticsUtils.SendPremPurchaseOpened(item);
            PremPurchaseHelper.MakePurchase(item.Sku, error =>
            {
                OnPremPurchaseCompleted(item, error);
            });
        }

        /// <summary>
        /// On success the list is rebuilt and the money text refreshed; on failure only the error
        /// toast is shown.
        /// </summary>
        public void OnPremPurchaseCompleted(PremShopItem item, string error)
        {
            if (string.IsNullOrEmpty(error))
            {
                FindObjectOfType<DialogsContainer>().ShowToast("prem_shop_dialog_success_toast");
                UpdateItems();
                UpdateMoneyCount();
                AnalyticsUtils.SendPremPurchase(item);
            }
            else
            {
                FindObjectOfType<DialogsContainer>().ShowToast("prem_shop_dialog_error_toast");
            }
        }

        private void UpdateItems()
        {
            _sortedItems.Clear();
            _sortedItems.AddRange(_upgradeItems);

            // Order: items not yet purchased come before purchased ones, then unblocked before
            // blocked, and ties keep their order from Setup. Example: Setup order A (purchased), B
            // (blocked), C (available) sorts to C, B, A. The cast is valid because only upgrades
            // are in the list at this point.
            _sortedItems.Sort((i1, i2) =>
            {
                bool p1 = i1.Purchased;
                bool p2 = i2.Purchased;

                bool b1 = i1.Blocked;
                bool b2 = i2.Blocked;

                if (p1 && !p2)
                {
                    return 1;
                }
                else if (!p1 && p2)
                {
                    return -1;
                }

                if (b1 && !b2)
                {
                    return 1;
                }
                else if (!b1 && b2)
                {
                    return -1;
                }

                // The index tie-break keeps the Setup order, because List.Sort does not preserve
                // the order of equal items on its own.
                return _upgradeItems.IndexOf((UpgradeShopItem)i1) - _upgradeItems.IndexOf((UpgradeShopItem)i2);
            });

            for (int i = 0; i < _premItems.Count; i++)
            {
                // Puts premium items at positions 2, 4, 6, and so on in the final list; each
                // insert shifts later items, which is why the step is 2. With 5 upgrades and 3
                // premium items, inserts at 2, 4 and 6 give a list of 8 items. With fewer than 2
                // upgrades, index 2 is beyond the count and no premium item is shown.
                int index = i * 2 + 2;
                if (index <= _sortedItems.Count)
                {
                    _sortedItems.Insert(index, _premItems[i]);
                }
            }

            // Tells the list view to read the adapter again after the rebuild.
            _listView.OnItemsChanged();
        }

        /// <summary>
        /// Items that are not upgrades play nothing; all sounds play at volume 0.5.
        /// </summary>
        public void PlaySoundForUpgradeItem(ShopItem item)
        {
            if (item is UpgradeShopItem == false)
            {
                return;
            }

            UpgradeShopItem upgradeItem = (UpgradeShopItem)item;

            switch (upgradeItem.Purchase)
            {
                case Purchase.ForestCutField1:
                case Purchase.ForestCutField2:
                case Purchase.ForestCutField3:
                    SoundPlayer.PlaySound("sound_cut_forest", 0.5f);
                    break;

                default:
                    // Field upgrades are matched against the Home, Forest, Mars and Syberia field
                    // lists in that order; the first match picks the sound, and an upgrade in none
                    // of them plays the generic upgrade sound.
                    if (LocationItemsContainer.Get(Location.Home).FieldShopItems.Contains(upgradeItem.Purchase))
                    {
                        SoundPlayer.PlaySound("sound_home_field_upgrade", 0.5f);
                    }
                    else if (LocationItemsContainer.Get(Location.Forest).FieldShopItems.Contains(upgradeItem.Purchase))
                    {
                        SoundPlayer.PlaySound("sound_forest_field_upgrade", 0.5f);
                    }
                    else if (LocationItemsContainer.Get(Location.Mars).FieldShopItems.Contains(upgradeItem.Purchase))
                    {
                        SoundPlayer.PlaySound("sound_mars_field_upgrade", 0.5f);
                    }
                    else if (LocationItemsContainer.Get(Location.Syberia).FieldShopItems.Contains(upgradeItem.Purchase))
                    {
                        SoundPlayer.PlaySound("sound_syberia_field_upgrade", 0.5f);
                    }
                    else
                    {
                        SoundPlayer.PlaySound("sound_upgrade", 0.5f);
                    }
                    break;
            }
        }

        private void UpdateMoneyCount(bool animated = true)
        {
            _moneyText.SetRealValue(PlayerState.GetMoneyCount(), animated);
        }
    }
}
