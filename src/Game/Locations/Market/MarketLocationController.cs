/*
 * Drives the market scene. Start rolls one potato rate per market button, applies the GoldPass
 * bonus, and wires each button to a sell dialog. The same happens for a single vegetable rate.
 * Confirming a dialog calls SellPotato or SellVegetable, which update the player state, notify
 * tasks and achievements, refresh the scene counters, and then re-check location locks. Rates are
 * fixed for as long as this component lives.
 */
using System;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Game.Tasks.Achievements;
using Branovia.PotatoBaron.Game.Shop;
using static Branovia.PotatoBaron.Library.Common.Context;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Branovia.PotatoBaron.Game.Locations.Market
{
	public class MarketLocationController : MonoBehaviour
	{
		[SerializeField]
		private Text[] _rateTexts;

		[SerializeField]
		private Button[] _rateButtons;

		[SerializeField]
		private Text _vegetableRateText;

		[SerializeField]
		private Button _sellVegetablesButton;

		private TaskController _taskController;
		private AchievementsController _achievementsController;

		private void Start()
		{
			// Each text is paired with the button at the same index, so unequal lengths would
			// leave a button without a rate.
			if (_rateTexts.Length != _rateButtons.Length) {
				throw new SystemException("Price texts count not match buttons count : '" + _rateTexts.Length + " != " + _rateButtons.Length + "'.");
			}
			for (int i = 0; i < _rateTexts.Length; i++)
			{
				// Unity's float Range includes both ends, so the rate lies in 3 to 5. With
				// GoldPass it lies in 4.5 to 7.5.
				var rate = Random.Range(MarketUtils.GetMinPotatoPrice(), MarketUtils.GetMaxPotatoPrice());
				if (PremPurchaseUtils.IsPurchased(PremPurchase.GoldPass))
				{
					rate *= 1.5f;
				}
				// Rounded to one decimal so the shown price and the price used match. Example:
				// 4.37 becomes 4.4 and shows as "4.4$".
				rate = (float) Math.Round(rate, 1);
				_rateTexts[i].text = rate.ToString("0.##") + "$";
				// Copies i because a C# for loop shares one variable across iterations. Capturing
				// i directly would give every button the final value.
				var marketNumber = i;
				_rateButtons[i].onClick.AddListener(() =>
				{
					ShowSellPotatoDialog(rate, marketNumber);
				});
			}
			var vegetableRate = MarketUtils.GetVegetablePrice();
			if (PremPurchaseUtils.IsPurchased(PremPurchase.GoldPass))
			{
				// The cast truncates, so the default 500 becomes 750.
				vegetableRate = (long) (vegetableRate * 1.5f);
			}
			_vegetableRateText.text = string.Empty + vegetableRate + "$";
			_sellVegetablesButton.onClick.AddListener(() =>
			{
				ShowSellVegetableDialog(vegetableRate);
			});
			// Found after the listeners are added. That is fine because the sell handlers that use
			// these references only run on later clicks.
			_taskController = FindObjectOfType<TaskController>();
			_achievementsController = FindObjectOfType<AchievementsController>();
		}

		private void SellPotato(float rate, long count, int marketNumber)
		{
			PlayerState.AppendPotatoCount(-count);
			// Computed in decimal to avoid float error, then rounded up. Example: 7 potatoes at
			// 4.4 gives 30.8, which pays 31.
			var money = PlayerState.AppendMoneyCount(MathA.Ceil(count * (decimal) rate));
			_taskController.OnPotatoSold(count, rate);
			_achievementsController.OnPotatoSold(count, rate, marketNumber);
			GetComponent<CommonPotatoScene>().AddPotatoCount(-count);
			GetComponent<CommonPotatoScene>().SetMoneyCount(money);
			if (money > 1000)
				ServicesHelper.SendScore(PConstants.LeaderboardMoney, money);
			// A sale can raise money past three quarters of a locked location's price, so the lock
			// state is checked again here.
			LocationUtils.UpdateLockState();
		}

		private void ShowSellPotatoDialog(float rate, int marketNumber)
		{
			// The dialog range runs from 0 to the current potato count. The callback ignores the
			// dialog's rate r and sells at this button's rate.
			FindObjectOfType<PotatoDialogsContainer>().ShowSellPotatoDialog(rate, 0, PlayerState.GetPotatoCount(),
				delegate(float r, long count) { SellPotato(rate, count, marketNumber); });
			_taskController.OnPotatoSellDialogOpen();
		}

		private void SellVegetable(float rate, long count)
		{
			PlayerState.AppendVegetableCount(-count);
			var money = PlayerState.AppendMoneyCount(MathA.Ceil(count * (decimal) rate));
			_taskController.OnVegetableSold(count, rate);
			_achievementsController.OnVegetableSold(count, rate);
			GetComponent<CommonPotatoScene>().AddVegetablesCount(-count);
			GetComponent<CommonPotatoScene>().SetMoneyCount(money);
			if (money > 1000)
				ServicesHelper.SendScore(PConstants.LeaderboardMoney, money);
			LocationUtils.UpdateLockState();
		}

		/// <summary>
		/// Public, so other code can open the vegetable sale too. It stays blocked behind a toast
		/// until the potato-sold task is completed.
		/// </summary>
		public void ShowSellVegetableDialog(long rate, Dialog.DialogHiddenHandler onHidden = null)
		{
			if (!TaskUtils.IsTaskCompleted(Task.Task_09_03_PotatoSold))
			{
				FindObjectOfType<PotatoDialogsContainer>().ShowToast("locked_toast");
				return;
			}
			FindObjectOfType<PotatoDialogsContainer>().ShowSellVegetablesDialog(rate, 0, PlayerState.GetVegetableCount(), SellVegetable, onHidden);
		}
	}
}
