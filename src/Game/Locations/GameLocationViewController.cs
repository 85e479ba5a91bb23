/*
 * Drives the in-location HUD. It wires buttons to dialogs, keeps at most one shop or player-state
 * dialog open at a time, and refreshes buy buttons, upgrade views, money and fertiliser counts
 * after purchases. Awake caches the location's LocationItem, the scene's UpgradeView objects and
 * sibling controllers, and Start relies on those caches when it subscribes listeners and runs the
 * first state refresh. The Show…Dialog methods share _currentConflictingDialog: pressing a
 * dialog's own button again hides it, and pressing another button hides the current dialog first.
 * Each dialog's hidden handler clears the field, restores the button tint and re-syncs slots,
 * upgrades and counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Game.Tasks.Achievements;
using Branovia.PotatoBaron.Game.Upgrades;
using Branovia.PotatoBaron.Library.Common;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game.Locations
{
	public class GameLocationViewController : MonoBehaviour
	{
		[SerializeField]
		private Button _playerStateButton;

		[SerializeField]
		private Button _buyLocationButton;

		[SerializeField]
		private Button _buyMainUpgradeButton;

		/// <summary>
		/// Shown while either buy button is shown and hidden once both purchases are made; see
		/// UpdateLocationState.
		/// </summary>
		[SerializeField]
		private GameObject _buyLocationButtonWightStub;

		[SerializeField]
		private Button _fieldShopButton;

		[SerializeField]
		private Button _upgradesShopButton;

		[SerializeField]
		private ItemsSlider _locationSlider;

		[SerializeField]
		private Location _location;

		[SerializeField]
		private GameObject _panel;

		[SerializeField]
		private Button _ourBanner;

		[SerializeField]
		private Button _premShopButton;

		[SerializeField]
		private FertiliserView _fertiliserView;

		[SerializeField]
		private CounterText _fertiliserCounter;

		[SerializeField]
		private Button _specialOfferButton;

		[SerializeField]
		private PremPurchase _specialOfferPurchase;

		/// <summary>
		/// Last count passed to SetFertiliserCount. AddFertiliserCount adds to it, and it is kept
		/// even when the counter or view are not assigned.
		/// </summary>
		private long _fertiliserCount;

		private GrowPotatoController _growController;

		private LocationItem _locationItem;

		private readonly Color _normalColor = Color.white;

		/// <summary>
		/// Tint for a toolbar button while its dialog is open; hidden handlers switch it back to
		/// _normalColor.
		/// </summary>
		private readonly Color _openedColor = new Color(0.7f, 0.7f, 0.7f);

		private List<UpgradeView> _upgradeViews;

		/// <summary>
		/// The single player-state or shop dialog currently open from this HUD, or null. Expanding
		/// the location slider also hides it.
		/// </summary>
		private Dialog _currentConflictingDialog;

		private AchievementsController _achievementsController;

		public Location Location { get { return _location; } }

		/// <summary>
		/// Runs before Start, so the cached item, upgrade views and controllers are ready when
		/// Start subscribes to them. _upgradeViews is filled only once here, so UpgradeView objects
		/// that appear in the scene later are not refreshed by UpdateUpgradesState.
		/// </summary>
		private void Awake()
		{
			_locationItem = LocationItemsContainer.Get(_location);
			_upgradeViews = FindObjectsOfType<UpgradeView>().ToList();
			_growController = GetComponent<GrowPotatoController>();
			_achievementsController = FindObjectOfType<AchievementsController>();
		}

		protected virtual void Start()
		{
			Context.MusicPlayer.PlayMusic("music", MusicPlayer.Channel.Music, 1f);
			// Keeps the slider and dialogs from overlapping: expanding the slider closes the open
			// dialog, and opening a dialog collapses the slider.
			_locationSlider.OnExpandChanged += OnLocationExpandChanged;

			_playerStateButton.onClick.AddListener(() => { ShowPlayerStateDialog(); });
			// The buy, shop and prem buttons are optional, so each gets a listener only if it is
			// assigned. The player-state, banner and special offer buttons are used without a null
			// check and must be assigned.
			if (_buyLocationButton != null)
			{
				_buyLocationButton.onClick.AddListener(() => { ShowBuyItemDialog(_locationItem.LocationShopItem); });
			}
			if (_buyMainUpgradeButton != null)
			{
				_buyMainUpgradeButton.onClick.AddListener(() => { ShowBuyItemDialog(_locationItem.MainUpgradeShopItem); });
			}
			if (_fieldShopButton != null)
			{
				_fieldShopButton.onClick.AddListener(ShowFieldsShopDialog);
			}
			if (_upgradesShopButton != null)
			{
				_upgradesShopButton.onClick.AddListener(ShowUpgradesShopDialog);
			}
			if (_premShopButton != null)
			{
				_premShopButton.onClick.AddListener(ShowPremShopDialog);
			}
			_ourBanner.onClick.AddListener(OnOurBannerClicked);

			if (_fertiliserView != null)
			{
				// Applying fertiliser goes straight to the grow controller cached in Awake.
				_fertiliserView.OnApply += _growController.TryApplyFertiliser;
			}
			
			if (_fertiliserCounter != null)
			{
				// The counter shows the count with no decimals after an x, so 3 is shown as "x3".
				_fertiliserCounter.Format = "x{0:0}";
			}
			// Not animated, so the counter starts at the stored value on first show.
			SetFertiliserCount(FertiliserUtils.GetCount(), false);

			_specialOfferButton.onClick.AddListener(BuySpecialOffer);

			// Initial sync of the upgrade views, the buy/shop button layout and the offer button
			// with stored purchases.
			UpdateUpgradesState();
			UpdateLocationState();
			UpdateSpecialOfferVisibility();
		}

		/// <summary>
		/// Only expanding matters; collapsing the slider leaves any open dialog alone.
		/// </summary>
		private void OnLocationExpandChanged(bool expanded)
		{
			if (expanded && _currentConflictingDialog != null)
			{
				_currentConflictingDialog.Hide();
			}
		}

		/// <summary>
		/// Works as a toggle. If the player-state dialog is already open, it is only hidden. Any
		/// other open dialog is hidden before this one opens, and when no dialog is open the slider
		/// is collapsed instead.
		/// </summary>
		public void ShowPlayerStateDialog()
		{
			Debug.Log("[GameLocationController] ShowShopDialog : ");
			if (_currentConflictingDialog != null)
			{
				if (_currentConflictingDialog is PlayerStateDialog)
				{
					_currentConflictingDialog.Hide();
					return;
				}
				_currentConflictingDialog.Hide();	
			}
			else if (_locationSlider.Expanded)
			{
				_locationSlider.SetExpanded(false);
			}
			_playerStateButton.image.color = _openedColor;
			// The hidden handler clears the shared field and restores the tint, so the next button
			// press opens a fresh dialog.
			_currentConflictingDialog = FindObjectOfType<PotatoDialogsContainer>().ShowPlayerStateDialog(dialog =>
			{
				_currentConflictingDialog = null;
				_playerStateButton.image.color = _normalColor;
			});
			// Moves the HUD panel to the end of its parent's children, so Unity UI draws it above
			// its siblings.
			_panel.GetComponent<RectTransform>().SetAsLastSibling();
		}

		/// <summary>
		/// Shows a confirm dialog with the item's name, description and formatted price.
		/// hiddenHandler is passed to the dialog for when it closes.
		/// </summary>
		public void ShowBuyItemDialog(Purchase purchase, Dialog.DialogHiddenHandler hiddenHandler = null)
		{
			Debug.Log("[GameLocationController] ShowBuyDialog : ");
			var shopItem = UpgradeShopItemsContainer.Get(purchase);
			var dialog = FindObjectOfType<DialogsContainer>().ShowTwoButtonsDialog(shopItem.NameKey, "\n", 
				new[] { new Tuple<string, object[]>(shopItem.DescriptionKey, null), new Tuple<string, object[]>("price_format", new object[] { shopItem.Price}) }, 
				() =>
				{
					// Money is checked when the player confirms. Example: with a price of 500 and
					// 450 money, the toast is shown; with 600 money, 100 remains and that value is
					// pushed to the scene.
					if (PlayerState.GetMoneyCount() >= shopItem.Price)
					{
						var moneyCount = PlayerState.AppendMoneyCount(-shopItem.Price);
						// Marks the item as bought before the refreshes, so UpdateLocationState
						// sees it and moves on to the next button layout.
						ShopUtils.SetPurchasedOrAdd(shopItem, true);
						UpdateLocationState();
						UpdateUpgradesState();
						GetComponent<CommonPotatoScene>().SetMoneyCount(moneyCount);
						// Tasks tell buying the location itself apart from buying any other item,
						// such as the main upgrade.
						if (_locationItem.LocationShopItem == purchase)
						{
							FindObjectOfType<TaskController>().OnLocationPurchased(_location);
						}
						else
						{
							FindObjectOfType<TaskController>().OnUpgradePurchased(shopItem.Purchase);
						}
						_achievementsController.OnPurchaseCompleted(FindObjectOfType<GameLocationViewController>().Location, purchase);
						AnalyticsUtils.SendInGamePurchase(shopItem);
					}
					else
					{
						FindObjectOfType<PotatoDialogsContainer>().ShowToast("no_enough_money");
					}
				}, null, hiddenHandler);
		}

		/// <summary>
		/// Uses the same toggle scheme as ShowPlayerStateDialog. An open common shop counts as this
		/// shop if it contains the first field item, so FieldShopItems must be non-empty whenever a
		/// common shop is open, because First throws on an empty sequence.
		/// </summary>
		public void ShowFieldsShopDialog()
		{
			Debug.Log("[GameLocationController] ShowFieldsShopDialog : ");
			if (_currentConflictingDialog != null)
			{
				if (_currentConflictingDialog is CommonShopDialog &&
				    ((CommonShopDialog)_currentConflictingDialog).GetShopItems().Contains(UpgradeShopItemsContainer.Get(_locationItem.FieldShopItems.First())))
				{
					_currentConflictingDialog.Hide();
					return;
				}
				_currentConflictingDialog.Hide();	
			}
			else if (_locationSlider.Expanded)
			{
				_locationSlider.SetExpanded(false);
			}
			_fieldShopButton.image.color = _openedColor;
			// Lists this location's field items plus all premium items. On close, slots are
			// rebuilt on whichever slot controllers exist, so they reflect anything bought while
			// the dialog was open.
			_currentConflictingDialog = FindObjectOfType<PotatoDialogsContainer>().ShowCommonShopDialog(UpgradeShopItemsContainer.Get(_locationItem.FieldShopItems), PremShopItemsContainer.GetAll(), dialog =>
			{
				_currentConflictingDialog = null;
				_fieldShopButton.image.color = _normalColor;
				var growController = GetComponent<GrowPotatoController>();
			    if (growController != null)
			    {
			        growController.UpdateSlots();
			    }

				var manualController = GetComponent<ManualSlotGroupController>();
				if (manualController != null)
				{
					manualController.UpdateSlots();
				}

				UpdateUpgradesState();
				GetComponent<CommonPotatoScene>().SetMoneyCount(PlayerState.GetMoneyCount());
			});
			_panel.GetComponent<RectTransform>().SetAsLastSibling();
		}
		
		/// <summary>
		/// Toggles on the dialog type alone. The prem shop button is optional, so its tint is
		/// changed only when it is assigned.
		/// </summary>
		public void ShowPremShopDialog()
		{
			Debug.Log("[GameLocationController] ShowPremShopDialog : ");
			if (_currentConflictingDialog != null)
			{
				if (_currentConflictingDialog is PremShopDialog)
				{
					_currentConflictingDialog.Hide();
					return;
				}
				_currentConflictingDialog.Hide();
			}
			else if (_locationSlider.Expanded)
			{
				_locationSlider.SetExpanded(false);
			}
			if (_premShopButton != null)
			{
				_premShopButton.image.color = _openedColor;
			}

			_currentConflictingDialog = FindObjectOfType<PotatoDialogsContainer>().ShowPremShopDialog(PremShopItemsContainer.GetAll(), dialog =>
			{
				_currentConflictingDialog = null;
				if (_premShopButton != null)
				{
					_premShopButton.image.color = _normalColor;
				}
				var growController = GetComponent<GrowPotatoController>();
			    if (growController != null)
			    {
			        growController.UpdateSlots();
			    }

				var manualController = GetComponent<ManualSlotGroupController>();
				if (manualController != null)
				{
					manualController.UpdateSlots();
				}

				// Location state, upgrades, money and an animated fertiliser count are all re-read
				// from stored state after the prem shop closes.
				UpdateLocationState();
				UpdateUpgradesState();
				GetComponent<CommonPotatoScene>().SetMoneyCount(PlayerState.GetMoneyCount());
				SetFertiliserCount(FertiliserUtils.GetCount(), true);
			});
			_panel.GetComponent<RectTransform>().SetAsLastSibling();
		}

		/// <summary>
		/// Works like the field shop, but the toggle keys on the first upgrade item, and the dialog
		/// opens with an empty premium list, so only this location's upgrades appear.
		/// </summary>
		public void ShowUpgradesShopDialog()
		{
			Debug.Log("[GameLocationController] ShowShopDialog : ");
			if (_currentConflictingDialog != null)
			{
				if (_currentConflictingDialog is CommonShopDialog &&
					((CommonShopDialog)_currentConflictingDialog).GetShopItems().Contains(UpgradeShopItemsContainer.Get(_locationItem.UpgradeShopItems.First())))
				{
					_currentConflictingDialog.Hide();
					return;
				}
				_currentConflictingDialog.Hide();	
			}
			else if (_locationSlider.Expanded)
			{
				_locationSlider.SetExpanded(false);
			}
			_upgradesShopButton.image.color = _openedColor;
			_currentConflictingDialog = FindObjectOfType<PotatoDialogsContainer>().ShowCommonShopDialog(UpgradeShopItemsContainer.Get(_locationItem.UpgradeShopItems), new List<PremShopItem>(), dialog =>
			{
				_currentConflictingDialog = null;
				_upgradesShopButton.image.color = _normalColor;
				var growController = GetComponent<GrowPotatoController>();
			    if (growController != null)
			    {
			        growController.UpdateSlots();
			    }

				var manualController = GetComponent<ManualSlotGroupController>();
				if (manualController != null)
				{
					manualController.UpdateSlots();
				}

				UpdateUpgradesState();
				GetComponent<CommonPotatoScene>().SetMoneyCount(PlayerState.GetMoneyCount());
			});
			_panel.GetComponent<RectTransform>().SetAsLastSibling();
		}

		/// <summary>
		/// Picks one of three layouts from stored purchases. If the location is not bought, only
		/// the buy-location button shows. If the location is bought but the main upgrade is not,
		/// only the main-upgrade button shows. Otherwise the field and upgrade shop buttons appear.
		/// An unassigned buy button skips its stage: with _buyLocationButton null, the check starts
		/// at the main upgrade.
		/// </summary>
		public void UpdateLocationState()
		{
			if (_buyLocationButton != null &&
				!ShopUtils.IsPurchased(_locationItem.LocationShopItem))
			{
				// Each button is shown or hidden through its parent object, not through the button
				// itself.
				_buyLocationButton.transform.parent.gameObject.SetActive(true);
				_buyLocationButtonWightStub.gameObject.SetActive(true);
				if (_buyMainUpgradeButton != null)
				{
					_buyMainUpgradeButton.transform.parent.gameObject.SetActive(false);
				}
				_upgradesShopButton.transform.parent.gameObject.SetActive(false);
				_fieldShopButton.transform.parent.gameObject.SetActive(false);
			}
			else if (_buyMainUpgradeButton != null &&
					 !ShopUtils.IsPurchased(_locationItem.MainUpgradeShopItem))
			{
				if (_buyLocationButton != null)
				{
					_buyLocationButton.transform.parent.gameObject.SetActive(false);	
				}
				_buyLocationButtonWightStub.gameObject.SetActive(true);
				_buyMainUpgradeButton.transform.parent.gameObject.SetActive(true);
				_upgradesShopButton.transform.parent.gameObject.SetActive(false);
				_fieldShopButton.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				if (_buyLocationButton != null)
				{
					_buyLocationButton.transform.parent.gameObject.SetActive(false);
				}
				if (_buyLocationButtonWightStub != null)
				{
					_buyLocationButtonWightStub.gameObject.SetActive(false);
				}
				if (_buyMainUpgradeButton != null)
				{
					_buyMainUpgradeButton.transform.parent.gameObject.SetActive(false);
				}
				if (_upgradesShopButton != null)
				{
					_upgradesShopButton.transform.parent.gameObject.SetActive(true);
				}
				if (_fieldShopButton != null)
				{
					_fieldShopButton.transform.parent.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Stores the count first, then shows the counter and the view only when the count is
		/// positive; zero or a negative count hides both. Example: 4 shows "x4", while 0 hides the
		/// fertiliser UI.
		/// </summary>
		public void SetFertiliserCount(long count, bool animated) {
			_fertiliserCount = count;
			if (_fertiliserCounter == null || _fertiliserView == null) return;

			if (_fertiliserCount > 0) {
				_fertiliserCounter.gameObject.SetActive(true);
				_fertiliserCounter.SetRealValue(_fertiliserCount, animated);
				_fertiliserView.gameObject.SetActive(true);
			} else {
				_fertiliserCounter.gameObject.SetActive(false);
				_fertiliserView.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Opens the single-offer dialog. On close, it re-checks whether the offer was bought and
		/// refreshes slots, location, upgrades, money, vegetables and fertiliser from stored state.
		/// </summary>
		private void BuySpecialOffer()
		{
			var shopItem = PremShopItemsContainer.Get(_specialOfferPurchase);
			FindObjectOfType<PotatoDialogsContainer>().ShowSinglePremShopDialog(shopItem, (dialog) => {
				UpdateSpecialOfferVisibility();
				GrowPotatoController growController = GetComponent<GrowPotatoController>();
				if (growController != null) {
					growController.UpdateSlots();
				}
				ManualSlotGroupController manualController = GetComponent<ManualSlotGroupController>();
				if (manualController != null) {
					manualController.UpdateSlots();
				}
				UpdateLocationState();
				UpdateUpgradesState();
				GetComponent<CommonPotatoScene>().SetMoneyCount(PlayerState.GetMoneyCount());
				GetComponent<CommonPotatoScene>().SetVegetablesCount(PlayerState.GetVegetableCount());
				SetFertiliserCount(FertiliserUtils.GetCount(), true);
			});
		}

		public void UpdateSpecialOfferVisibility()
		{
			// The offer button stays visible until the offer's purchase is recorded.
			_specialOfferButton.gameObject.SetActive(!PremPurchaseUtils.IsPurchased(_specialOfferPurchase));
		}

		/// <summary>
		/// Adds to the cached count, so 3 plus 2 gives 5; a negative count subtracts.
		/// </summary>
		public void AddFertiliserCount(long count, bool animated) {
			SetFertiliserCount(_fertiliserCount + count, animated);
		}

		/// <summary>
		/// Virtual so a location can add work to each refresh. It runs at Start and after every
		/// purchase or shop close.
		/// </summary>
		public virtual void UpdateUpgradesState()
		{
			foreach (var upgradeView in _upgradeViews)
			{
				upgradeView.UpdateUpradeState();
			}
		}

		private void OnOurBannerClicked()
		{
			Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
		}
	}
}
