/*
 * Dialog that shows the player's estimated hourly harvest for each location, with buttons for
 * achievements, leaderboards, the premium shop and settings. Start wires the inherited close
 * button and the four buttons and fills each location text once, so the figures are not refreshed
 * while the dialog stays open. Service actions report failure through a toast. The shop and
 * settings buttons open their target and then hide this dialog.
 */
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Library.Common;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.Utils;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game
{
	public class PlayerStateDialog : Dialog
	{
		[SerializeField]
		private LocalizedText _homeText;
		[SerializeField]
		private LocalizedText _forestText;
		[SerializeField]
		private LocalizedText _syberiaText;
		[SerializeField]
		private LocalizedText _marsText;
		[SerializeField]
		private Button _achievsButton;
		[SerializeField]
		private Button _leaderboardsButton;
		[SerializeField]
		private Button _premShopButton;
		[SerializeField]
		private Button _settingsButton;

		protected override void Start()
		{
			base.Start();
			_closeButton.onClick.AddListener(Hide);

			SetLocationStats(_homeText, Location.Home, "player_state_home_stats");
			SetLocationStats(_forestText, Location.Forest, "player_state_forest_stats");
			SetLocationStats(_syberiaText, Location.Syberia, "player_state_syberia_stats");
			SetLocationStats(_marsText, Location.Mars, "player_state_mars_stats");

			_achievsButton.onClick.AddListener(ShowAchievs);
			_leaderboardsButton.onClick.AddListener(ShowLeaderboards);
			_premShopButton.onClick.AddListener(ShowPremShop);
			_settingsButton.onClick.AddListener(ShowSettings);
		}

		/// <summary>
		/// For each purchased slot in the location's non-manual groups that have a positive harvest
		/// count and duration, adds harvestCount × TicksPerHour / duration, rounded per slot. For
		/// example, 5 per cycle with a 30-minute duration gives 5 × 2 = 10 per slot, so three
		/// purchased slots show 30.
		/// </summary>
		private void SetLocationStats(LocalizedText text, Location location, string textKey)
		{
			long res = 0;
			foreach (var slotGroup in LocationItemsContainer.Get(location).PotatoSlotGroups)
			{
			    var slotHarvestCount = PotatoGrowUtils.GetSlotHarvestCount(slotGroup);
			    var slotDuration = PotatoGrowUtils.GetSlotDuration(slotGroup);
				if (slotHarvestCount > 0 && slotDuration > 0)
				{
					var group = PotatoSlotGroupsContainer.Get(slotGroup);
					if (!group.Manual)
					{
						foreach (var slot in group.Slots)
						{
							if (ShopUtils.IsPurchased(slot))
							{
								// The cast to double keeps the ratio of ticks fractional; with
								// integer division, a two-hour duration would give 0 instead of
								// 0.5.
								res += MathA.Round(slotHarvestCount * ((double)System.TimeSpan.TicksPerHour / slotDuration));
							}
						}
					}
				}
			}
			
			text.SetText(textKey, res);
		}

		private void ShowAchievs()
		{
			Context.ServicesHelper.ShowAchevs(OnServicecsActionCompleted);
		}

		private void ShowLeaderboards()
		{
			Context.ServicesHelper.ShowLeaderbord(PConstants.LeaderboardMoney, OnServicecsActionCompleted);
		}

		/// <summary>
		/// Success produces no feedback; only a failure shows the error toast.
		/// </summary>
		private void OnServicecsActionCompleted(bool success)
		{
			if (!success)
			{
				FindObjectOfType<DialogsContainer>()
						.ShowToast("player_stats_services_error");
			}
		}

		public void ShowPremShop()
		{
			FindObjectOfType<GameLocationViewController>().ShowPremShopDialog();
			Hide();
		}

		private void ShowSettings()
		{
			FindObjectOfType<PotatoDialogsContainer>().ShowSettingsDialog(null);
			Hide();
		}
	}
}
