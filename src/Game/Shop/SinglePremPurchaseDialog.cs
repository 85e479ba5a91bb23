/*
 * A dialog that shows one premium item through a PremShopItemView on the same GameObject. When a
 * buy handler has been supplied, a buy click passes the item to it and hides the dialog; otherwise
 * the dialog hides and starts the store purchase itself, then shows a toast for the result.
 */
using Branovia.PotatoBaron.Game.Shop.View;
using static Branovia.PotatoBaron.Library.Common.Context;
using Branovia.PotatoBaron.Library.Dialogs;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Shop {
    public class SinglePremPurchaseDialog : Dialog {
        public delegate void BuyClickHandler(PremShopItem premShopItem);

        private PremShopItem _premShopItem;
        private BuyClickHandler _onBuyClicked;

        /// <summary>
        /// The handler is registered once, but _onBuyClicked is read at click time, so a handler
        /// set later through SetBuyClickHandler still applies.
        /// </summary>
        private void Awake() {
            GetComponent<PremShopItemView>().SetBuyHandler(item => {
                if (_onBuyClicked == null) {
                    OnBuyPremItemClicked(item);
                } else {
                    _onBuyClicked(item);
                    Hide();
                }
            });
        }

        public SinglePremPurchaseDialog SetBuyClickHandler(BuyClickHandler onBuyClicked) {
            _onBuyClicked = onBuyClicked;
            return this;
        }

        public SinglePremPurchaseDialog Setup(PremShopItem premShopItem) {
            GetComponent<PremShopItemView>().SetShopItem(premShopItem);
            return this;
        }

        private void OnBuyPremItemClicked(PremShopItem item) {
            // Hidden before the purchase starts, so the result is reported only by toast.
            Hide();
            AnalyticsUtils.SendPremPurchaseOpened(item);
            PremPurchaseHelper.MakePurchase(item.Sku, error => OnPremPurchaseCompleted(item, error));
        }

        /// <summary>
        /// Unlike PremShopDialog, nothing is refreshed on success, since the dialog is already
        /// hidden.
        /// </summary>
        private static void OnPremPurchaseCompleted(PremShopItem item, string error) {
            if (string.IsNullOrEmpty(error)) {
                FindObjectOfType<DialogsContainer>().ShowToast("prem_shop_dialog_success_toast");
                AnalyticsUtils.SendPremPurchase(item);
            } else {
                FindObjectOfType<DialogsContainer>().ShowToast("prem_shop_dialog_error_toast");
            }
        }
    }
}
