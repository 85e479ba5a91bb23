/*
 * Lists premium shop items in a ListView, acting as the list's adapter. Setup copies the items and
 * refreshes the list; SetupView binds each row's view to its item and buy handler. A row's buy
 * click opens the single-item purchase dialog with StartBuyItem as its buy callback, which starts
 * the store purchase. The completion callback shows a success or error toast and, on success,
 * refreshes the rows so their purchased state is read again.
 */
using System.Collections.Generic;
using Branovia.PotatoBaron.Game.Shop.View;
using static Branovia.PotatoBaron.Library.Common.Context;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Shop {
    public class PremShopDialog : Dialog, ListView.IListAdapter {
        [SerializeField] private ListView _listView;

        private List<PremShopItem> _premShopItems = new List<PremShopItem>();

        /// <summary>
        /// Binds the adapter once the dialog starts, so the ListView asks this dialog for count and
        /// row setup.
        /// </summary>
        protected override void Start() {
            base.Start();
            _listView.SetAdapter(this);
        }

        /// <summary>
        /// Copies the references into its own list, so later changes to the caller's list do not
        /// change the rows; returns this for chaining.
        /// </summary>
        public PremShopDialog Setup(List<PremShopItem> premItems) {
            _premShopItems.Clear();
            _premShopItems.AddRange(premItems);
            _listView.OnItemsChanged();
            return this;
        }

        public int GetItemsCount() {
            return _premShopItems.Count;
        }

        /// <summary>
        /// i is a row index below GetItemsCount; the buy handler is set before the item is shown.
        /// </summary>
        public void SetupView(int i, GameObject itemObject) {
            var itemView = itemObject.GetComponent<PremShopItemView>();
            itemView.SetBuyHandler(OnBuyPremItemClicked);
            itemView.SetShopItem(_premShopItems[i]);
        }

        private void OnBuyPremItemClicked(PremShopItem item) {
            var dialogsContainer = FindObjectOfType<PotatoDialogsContainer>();
            // The single dialog calls StartBuyItem and hides itself when its buy button is
            // pressed, because a handler is supplied here.
            dialogsContainer.ShowSinglePremShopDialog(item, null, StartBuyItem);
        }

        private void StartBuyItem(PremShopItem item) {
            AnalyticsUtils.SendPremPurchaseOpened(item);
            PremPurchaseHelper.MakePurchase(item.Sku, error => OnPremPurchaseCompleted(item, error));
        }

        /// <summary>
        /// A null or empty error means success; refreshing the list makes each view reread
        /// Purchased from the stored flags.
        /// </summary>
        public void OnPremPurchaseCompleted(PremShopItem item, string error) {
            if (string.IsNullOrEmpty(error)) {
                FindObjectOfType<DialogsContainer>().ShowToast("prem_shop_dialog_success_toast");
                _listView.OnItemsChanged();
                AnalyticsUtils.SendPremPurchase(item);
            } else {
                FindObjectOfType<DialogsContainer>().ShowToast("prem_shop_dialog_error_toast");
            }
        }
    }
}
