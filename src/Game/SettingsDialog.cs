/*
 * Runs the settings dialog: it wires the sound and music toggles, save, load, reset, purchase
 * restore, the no-ad purchase, service sign-in and sign-out, locale cycling and three link buttons
 * to static helpers. Each action reports its outcome through a toast from the scene's
 * DialogsContainer. Load and reset both refresh the same set of scene controllers afterwards,
 * because those controllers show stored values that have just changed. The sign-in buttons follow
 * a messenger event while the dialog is enabled. The locale flag image is looked up in a
 * serialized key-to-sprite table.
 */
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Library;
using static Branovia.PotatoBaron.Library.Common.Context;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.View;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game
{
    public class SettingsDialog : Dialog
    {
        /// <summary>
        /// The sound toggle is the master switch: it reads as on only when both sound and music are
        /// on, and switching it drives both players.
        /// </summary>
        [SerializeField] private ToggleButton _soundButton;
        [SerializeField] private ToggleButton _musicButton;
        [SerializeField] private Button _restorePurchasesButton;
        [SerializeField] private Button _resetButton;
        [SerializeField] private Button _loadButton;
        [SerializeField] private Button _saveButton;
        [SerializeField] private Button _signInServicesButton;
        [SerializeField] private Button _signOutServicesButton;
        [SerializeField] private Button _noAdButton;
        [SerializeField] private Button _localeButton;
        [SerializeField] private Image _localeImage;
        /// <summary>
        /// Needs one entry for every locale key LocaleHelper can return, because UpdateLocaleImage
        /// uses First, which throws when no key matches.
        /// </summary>
        [SerializeField] private LocaleIconData[] _localeSprites;
        [SerializeField] private Button _fbButton;
        [SerializeField] private Button _instButton;
        [SerializeField] private Button _vkButton;

        protected override void Start()
        {
            base.Start();

            // If sound is on but music is off, this starts unchecked, so one tap turns both
            // players on together.
            _soundButton.IsChecked = SoundPlayer.IsEnabled() && MusicPlayer.IsEnabled();
            _soundButton.OnCheckChanged += @checked =>
            {
                SoundPlayer.SetEnabled(@checked);
                MusicPlayer.SetEnabled(@checked);
                // Keeps the music toggle in step with the master switch, so turning sound off also
                // shows music as off.
                _musicButton.IsChecked = @checked;
            };

            _musicButton.IsChecked = MusicPlayer.IsEnabled();
            _musicButton.OnCheckChanged += @checked =>
            {
                MusicPlayer.SetEnabled(@checked);
            };

            _restorePurchasesButton.onClick.AddListener(RestorePurchases);
            _resetButton.onClick.AddListener(ResetGame);
            _signInServicesButton.onClick.AddListener(SignInServices);
            _signOutServicesButton.onClick.AddListener(SignOutServices);
            // Sets the starting button visibility; later changes arrive through the messenger
            // listener registered in OnEnable.
            UpdateSighInState();

            _closeButton.onClick.AddListener(Hide);
            _saveButton.onClick.AddListener(SaveGame);
            _loadButton.onClick.AddListener(LoadGame);
            _localeButton.onClick.AddListener(NextLocale);
            _noAdButton.onClick.AddListener(BuyNoAd);

            // Each of the three link buttons opens its own PConstants URL with Application.OpenURL
            // and touches no game state.
            _fbButton.onClick.AddListener(delegate ()
            {
                Application.OpenURL(PConstants.FbUrl);
            });

            _instButton.onClick.AddListener(delegate ()
            {
                Application.OpenURL(PConstants.InstUrl);
            });

            _vkButton.onClick.AddListener(delegate ()
            {
                Application.OpenURL(PConstants.VkUrl);
            });

            // Shows the flag for the locale that is already active when the dialog opens.
            UpdateLocaleImage();
        }

        /// <summary>
        /// Starts the store purchase for the no-ad item, sending an analytics event when it opens
        /// and another on success.
        /// </summary>
        private void BuyNoAd()
        {
            PremShopItem noAdItem = PremShopItemsContainer.Get(PremPurchase.NoAd);
            AnalyticsUtils.SendPremPurchaseOpened(noAdItem);
            PremPurchaseHelper.MakePurchase(noAdItem.Sku, error =>
            {
                // A null or empty error string means the purchase went through; any other text
                // counts as a failure and shows the error toast.
                if (string.IsNullOrEmpty(error))
                {
                    FindObjectOfType<DialogsContainer>().ShowToast("prem_shop_dialog_success_toast");
                    AnalyticsUtils.SendPremPurchase(noAdItem);
                }
                else
                {
                    FindObjectOfType<DialogsContainer>().ShowToast("prem_shop_dialog_error_toast");
                }
            });
        }

        /// <summary>
        /// Subscribes while the dialog is enabled and unsubscribes in OnDisable, so a hidden dialog
        /// no longer reacts to sign-in changes.
        /// </summary>
        private void OnEnable()
        {
            Messenger.AddListener(MessengerKeys.ServicecSignInChanged, UpdateSighInState);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessengerKeys.ServicecSignInChanged, UpdateSighInState);
        }

        /// <summary>
        /// SavingHelper reports a bool through a callback, and the toast is shown only when that
        /// callback runs.
        /// </summary>
        private void SaveGame()
        {
            SavingHelper.SaveGame(success =>
            {
                if (success)
                {
                    FindObjectOfType<DialogsContainer>().ShowToast("settings_dialog_save_success_toast");
                }
                else
                {
                    FindObjectOfType<DialogsContainer>().ShowToast("settings_dialog_save_error_toast");
                }
            });
        }

        /// <summary>
        /// After a successful load, each controller that shows saved values is told to re-read
        /// them; the null-conditional calls skip controllers that are not in the current scene.
        /// </summary>
        private void LoadGame()
        {
            SavingHelper.LoadGame(success =>
            {
                if (success)
                {
                    // Moving progress objects are ended first, so animations from the old state
                    // are not left running against the loaded data.
                    FindObjectOfType<ProgressObjectsController>()?.EndAllMoves();
                    FindObjectOfType<GrowPotatoController>()?.UpdateSlots();
                    FindObjectOfType<ManualSlotGroupController>()?.UpdateSlots();
                    FindObjectOfType<GameLocationViewController>()?.SetFertiliserCount(FertiliserUtils.GetCount(), animated: true);
                    FindObjectOfType<GameLocationViewController>()?.UpdateLocationState();
                    FindObjectOfType<GameLocationViewController>()?.UpdateUpgradesState();
                    CommonPotatoScene potatoScene = FindObjectOfType<CommonPotatoScene>();
                    if (potatoScene != null)
                    {
                        potatoScene.SetMoneyCount(PlayerState.GetMoneyCount(), animated: true);
                        potatoScene.SetPotatoCount(PlayerState.GetPotatoCount(), animated: true);
                        potatoScene.SetVegetablesCount(PlayerState.GetVegetableCount(), animated: true);
                    }
                    // Asks the task controller for its next task, so the task shown matches the
                    // loaded progress.
                    FindObjectOfType<TaskController>().NextTask();

                    FindObjectOfType<DialogsContainer>().ShowToast("settings_dialog_load_success_toast");
                }
                else
                {
                    FindObjectOfType<DialogsContainer>().ShowToast("settings_dialog_load_error_toast");
                }
            });
        }

        /// <summary>
        /// Asks for confirmation first; the restore request is sent only from the confirm action of
        /// the two-button dialog.
        /// </summary>
        private void RestorePurchases()
        {
            FindObjectOfType<DialogsContainer>().ShowTwoButtonsDialog("restore_purchases_dialog_title", "restore_purchases_dialog_message", () =>
            {
                PremPurchaseHelper.RestoreCompletedTransactions(error =>
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        FindObjectOfType<DialogsContainer>().ShowToast("restore_purchases_success_toast");
                        // The dialog closes only on success; after an error it stays open so the
                        // user can try again.
                        Hide();
                    }
                    else
                    {
                        FindObjectOfType<DialogsContainer>().ShowToast("restore_purchases_error_toast");
                    }
                });
            });
        }

        /// <summary>
        /// Works like LoadGame, but DataHelper.Clear runs first, so every refresh below reads the
        /// cleared stored values.
        /// </summary>
        private void ResetGame()
        {
            FindObjectOfType<PotatoDialogsContainer>().ShowTwoButtonsDialog("reset_confirm_dialog_title", "reset_confirm_dialog_message", () =>
            {
                DataHelper.Clear();
                FindObjectOfType<ProgressObjectsController>()?.EndAllMoves();
                FindObjectOfType<GrowPotatoController>()?.UpdateSlots();
                FindObjectOfType<ManualSlotGroupController>()?.UpdateSlots();
                FindObjectOfType<GameLocationViewController>()?.SetFertiliserCount(FertiliserUtils.GetCount(), animated: true);
                FindObjectOfType<GameLocationViewController>()?.UpdateLocationState();
                FindObjectOfType<GameLocationViewController>()?.UpdateUpgradesState();
                CommonPotatoScene potatoScene = FindObjectOfType<CommonPotatoScene>();
                if (potatoScene != null)
                {
                    potatoScene.SetMoneyCount(PlayerState.GetMoneyCount(), animated: true);
                    potatoScene.SetPotatoCount(PlayerState.GetPotatoCount(), animated: true);
                    potatoScene.SetVegetablesCount(PlayerState.GetVegetableCount(), animated: true);
                }
                FindObjectOfType<TaskController>().NextTask();

                FindObjectOfType<DialogsContainer>().ShowToast("reset_completed_toast");
                Hide();
            });
        }

        /// <summary>
        /// Moves to the next locale key and then redraws every LocalizedText and LocalizedImage
        /// found in the scene, because those components do not update themselves when SetLocale
        /// runs.
        /// </summary>
        private void NextLocale()
        {
            string nextLocale = LocaleHelper.GetNextLocaleKey();
            Debug.Log("[SD] NextLocale : " + nextLocale);
            LocaleHelper.SetLocale(nextLocale);

            foreach (LocalizedText text in FindObjectsOfType<LocalizedText>())
            {
                text.UpdateText();
            }

            foreach (LocalizedImage image in FindObjectsOfType<LocalizedImage>())
            {
                image.UpdateSprite();
            }

            UpdateLocaleImage();
        }

        private void UpdateLocaleImage()
        {
            string localeKey = LocaleHelper.GetCurrentLocaleKey();
            // Example: if the current key is "en", the first table entry whose LocaleKey equals
            // "en" provides the sprite; SetNativeSize then resizes the image to fit that sprite.
            _localeImage.sprite = _localeSprites.First(data => data.LocaleKey.Equals(localeKey)).Sprite;
            _localeImage.SetNativeSize();
        }

        /// <summary>
        /// Sign-in and sign-out share one completion handler; button visibility changes through the
        /// ServicecSignInChanged message, not through this callback.
        /// </summary>
        private void SignInServices()
        {
            ServicesHelper.SignInServices(OnServicecsActionCompleted);
        }

        private void SignOutServices()
        {
            ServicesHelper.SignOutServices(OnServicecsActionCompleted);
        }

        private void OnServicecsActionCompleted(bool success)
        {
            // Only a failure produces feedback; a success is shown just by the button swap.
            if (!success)
            {
                FindObjectOfType<DialogsContainer>().ShowToast("player_stats_services_error");
            }
        }

        /// <summary>
        /// Exactly one of the two service buttons is active at a time, chosen by the current
        /// sign-in state.
        /// </summary>
        private void UpdateSighInState()
        {
            if (ServicesHelper.IsSignedInServices())
            {
                _signInServicesButton.gameObject.SetActive(false);
                _signOutServicesButton.gameObject.SetActive(true);
            }
            else
            {
                _signInServicesButton.gameObject.SetActive(true);
                _signOutServicesButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Serializable so the key and sprite pairs can be set in the Inspector; the properties
        /// expose them read-only.
        /// </summary>
        [Serializable]
        public class LocaleIconData
        {
            [SerializeField] private string _localeKey;
            [SerializeField] private Sprite _sprite;

            public string LocaleKey
            {
                get
                {
                    return this._localeKey;
                }
            }

            public Sprite Sprite
            {
                get
                {
                    return this._sprite;
                }
            }
        }
    }
}
