/*
 * Builds, configures and shows the game's dialogs, each from its own prefab. Every Show method
 * clones a prefab with Unity's Instantiate and fetches the dialog component from the clone. It
 * then configures that component through a chain of setters ending in AddHiddenHandler, passes the
 * clone to the inherited ShowDialog, and returns the component. Configuration always happens
 * before ShowDialog, so the dialog is already set up when it is handed over. The prefab fields are
 * assigned in the Unity Inspector, and a Show method needs its prefab set before it is called.
 */
using UnityEngine;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Game.Shop;
using System.Collections.Generic;
using Branovia.PotatoBaron.Game.Tasks;

namespace Branovia.PotatoBaron.Game
{
    public class PotatoDialogsContainer : DialogsContainer
    {
        /// <summary>
        /// Prefab for the shop that lists both upgrade and premium items; ShowCommonShopDialog
        /// expects a CommonShopDialog component on its root.
        /// </summary>
        [SerializeField]
        private GameObject _commonShopDialogPrefab;

        [SerializeField]
        private GameObject _premShopDialogPrefab;
        
        [SerializeField]
        private GameObject _playerStateDialogPrefab;

        /// <summary>
        /// The potato and vegetable sell prefabs both carry a ChooseCountDialog component; they
        /// differ only in the prefab used and in the type of the rate argument passed in.
        /// </summary>
        [SerializeField]
        private GameObject _sellPotatoDialogPrefab;

        [SerializeField]
        private GameObject _sellVegetablesDialogPrefab;

        [SerializeField]
        private GameObject _settingsDialogPrefab;

        [SerializeField]
        private GameObject _taskPathDialogPrefab;

        /// <summary>
        /// Prefab for the dialog that offers one premium item, used by ShowSinglePremShopDialog.
        /// </summary>
        [SerializeField]
        private GameObject _singlePremPurchaseDialog;

        public CommonShopDialog ShowCommonShopDialog(List<UpgradeShopItem> upgradeShopItems, List<PremShopItem> premShopItems, Dialog.DialogHiddenHandler onHidden)
        {
            // The clone is a new object each call, so two calls give two independent dialogs.
            var dialog = Instantiate(_commonShopDialogPrefab);
            // Setup returns the component so the hidden handler can be chained onto the same
            // instance.
            dialog.GetComponent<CommonShopDialog>().Setup(upgradeShopItems, premShopItems).AddHiddenHandler(onHidden);
            ShowDialog(dialog);
            // GetComponent is looked up again on the same clone, so the caller gets the same
            // component that was configured above.
            return dialog.GetComponent<CommonShopDialog>();
        }

        public PremShopDialog ShowPremShopDialog(List<PremShopItem> premShopItems, Dialog.DialogHiddenHandler onHidden)
        {
            var dialog = Instantiate(_premShopDialogPrefab);
            dialog.GetComponent<PremShopDialog>().Setup(premShopItems).AddHiddenHandler(onHidden);
            ShowDialog(dialog);
            return dialog.GetComponent<PremShopDialog>();
        }

        /// <summary>
        /// The rate is a float here, while the vegetable version takes a long; minCount and
        /// maxCount are passed to Setup unchanged.
        /// </summary>
        public ChooseCountDialog ShowSellPotatoDialog(float rate, long minCount, long maxCount, ChooseCountDialog.ApplyHandler applyHandler, Dialog.DialogHiddenHandler onHidden = null)
        {
            var dialog = Instantiate(_sellPotatoDialogPrefab);
            // The apply handler is set after Setup, and the hidden handler is added last in the
            // chain.
            dialog.GetComponent<ChooseCountDialog>()
                .Setup(rate, minCount, maxCount)
                .SetApplyHandler(applyHandler)
                    .AddHiddenHandler(onHidden);
            ShowDialog(dialog);
            return dialog.GetComponent<ChooseCountDialog>();
        }

        public ChooseCountDialog ShowSellVegetablesDialog(long rate, long minCount, long maxCount, ChooseCountDialog.ApplyHandler applyHandler, Dialog.DialogHiddenHandler onHidden = null)
        {
            var dialog = Instantiate(_sellVegetablesDialogPrefab);
            dialog.GetComponent<ChooseCountDialog>()
                .Setup(rate, minCount, maxCount)
                .SetApplyHandler(applyHandler)
                    .AddHiddenHandler(onHidden);
            ShowDialog(dialog);
            return dialog.GetComponent<ChooseCountDialog>();
        }

        /// <summary>
        /// The player-state and settings dialogs take no data, so only the hidden handler is
        /// attached before showing.
        /// </summary>
        public PlayerStateDialog ShowPlayerStateDialog(Dialog.DialogHiddenHandler onHidden = null)
        {
            var dialog = Instantiate(_playerStateDialogPrefab);
            dialog.GetComponent<PlayerStateDialog>().AddHiddenHandler(onHidden);
            ShowDialog(dialog);
            return dialog.GetComponent<PlayerStateDialog>();
        }

        public SettingsDialog ShowSettingsDialog(Dialog.DialogHiddenHandler onHidden = null)
        {
            var dialog = Instantiate(_settingsDialogPrefab);
            dialog.GetComponent<SettingsDialog>().AddHiddenHandler(onHidden);
            ShowDialog(dialog);
            return dialog.GetComponent<SettingsDialog>();
        }

        /// <summary>
        /// The four string arguments are passed to the title, message and two path-text setters;
        /// each path gets its own click handler.
        /// </summary>
        public TaskPathDialog ShowTaskPathDialog(string titleKey, string messageKey, string pathOneKey, string pathTwoKey,
            TaskPathDialog.PathClickHandler pathOneHandler, TaskPathDialog.PathClickHandler pathTwoHandler, Dialog.DialogHiddenHandler onHidden = null)
        {
            var dialog = Instantiate(_taskPathDialogPrefab);
            dialog.GetComponent<TaskPathDialog>()
                .SetTitle(titleKey)
                .SetMessage(messageKey)
                .SetPathOneText(pathOneKey)
                .SetPathTwoText(pathTwoKey)
                .SetPathOneListener(pathOneHandler)
                .SetPathTwoListener(pathTwoHandler)
                    .AddHiddenHandler(onHidden);

            ShowDialog(dialog);
            return dialog.GetComponent<TaskPathDialog>();
        }

        /// <summary>
        /// onBuyClicked defaults to null and is passed to SetBuyClickHandler unchanged, while
        /// onHidden has no default and must be given.
        /// </summary>
        public SinglePremPurchaseDialog ShowSinglePremShopDialog(PremShopItem premShopItem, Dialog.DialogHiddenHandler onHidden, SinglePremPurchaseDialog.BuyClickHandler onBuyClicked = null)
        {
            var dialog = Instantiate(_singlePremPurchaseDialog);
            dialog.GetComponent<SinglePremPurchaseDialog>()
                .Setup(premShopItem)
                .SetBuyClickHandler(onBuyClicked)
                .AddHiddenHandler(onHidden);
            ShowDialog(dialog);
            return dialog.GetComponent<SinglePremPurchaseDialog>();
        }
    }
}
