/*
 * Extends the shared Context with startup specific to this game. When Redundant is false, it shows
 * the ad banner unless NoAd was bought, and it tracks when the app was last active. Facebook app
 * activation runs on Awake and on every resume, initialising the SDK first if needed. Purchases
 * are forwarded to PremPurchaseUtils, and sign-in changes are broadcast and may submit the money
 * score. The activity time is read on Start and on resume before it is rewritten, and a large
 * enough gap between days costs the player 5% of their money.
 */
using System.Collections;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Library.Common;
using Facebook.Unity;
using UnityEngine;

namespace Branovia.PotatoBaron.Game
{
	public class PContext : Context
	{
		/// <summary>
		/// Pref key that stores the UTC ticks of the last recorded activity.
		/// </summary>
		private const string GameActivityTimePref = "PContext_game_activity_time";

	    protected override void Awake()
		{
			base.Awake();

		    if (!Redundant)
		    {
                AdsHelper.SetBannerVisible(!PremPurchaseUtils.IsPurchased(PremPurchase.NoAd));
            }

		    if (FB.IsInitialized)
		    {
		        FB.ActivateApp();
		    }
		    else
		    {
		        FB.Init(() => { FB.ActivateApp(); });
		    }
		}

		protected override void OnApplyPurchase(string sku)
		{
			base.OnApplyPurchase(sku);
			PremPurchaseUtils.ApplyPurchase(sku);
		}

		protected override void OnSignedChanged(bool signed)
		{
			base.OnSignedChanged(signed);

            Library.Messenger.Broadcast(MessengerKeys.ServicecSignInChanged);

		    if (signed)
		    {
		        var moneyCount = PlayerState.GetMoneyCount();
		        // Only totals above 1000 are sent to the money leaderboard.
		        if (moneyCount > 1000)
		        {
		            ServicesHelper.SendScore(PConstants.LeaderboardMoney, moneyCount);
		        }
		    }
		}

        private void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                }
                else
                {
                    FB.Init(() => { FB.ActivateApp(); });
                }
            }

            if (!Redundant)
            {
                // On resume the old time is checked before it is overwritten; writing first would
                // make every gap zero. On pause only the write runs, which marks when the player
                // left.
                if (!pauseStatus)
                {
                    CheckForParasitism();
                }
                WriteGameActivityTime();
            }
        }

		private void Start()
		{
			if (!Redundant)
			{
				CheckForParasitism();
				WriteGameActivityTime();
			}
		}

		private void OnDisable()
		{
			if (!Redundant)
			{
				WriteGameActivityTime();
			}
		}

	    private void WriteGameActivityTime()
		{
			DataHelper.SetLong(GameActivityTimePref, System.DateTime.UtcNow.Ticks);
		}

	    private void CheckForParasitism()
	    {
	        var pastActivityTime = DataHelper.GetLong(GameActivityTimePref);

	        // A missing or zero time means there was no earlier session, so there is nothing to
	        // check.
	        if (pastActivityTime <= 0)
	        {
	            return;
	        }

	        var dateTime = new System.DateTime(pastActivityTime);
	        var pastDayCount = dateTime.DayOfYear;
	        var utcNow = System.DateTime.UtcNow;
	        // Day numbers are the day of the year plus 365 for each year of difference. For
	        // example, last active on day 364 and now on day 2 of the next year gives 367 - 364 =
	        // 3, which exceeds 1 and triggers the fine.
	        var currentDayCount = utcNow.DayOfYear + 365 * (utcNow.Year - dateTime.Year);
	        Debug.Log("[PContext] OnEnable : " + (currentDayCount - pastDayCount));
	        if (currentDayCount - pastDayCount > 1)
	        {
	            StartCoroutine(ShowParasiteDialogAndGetFine());
	        }
	    }

	    private IEnumerator ShowParasiteDialogAndGetFine()
	    {
	        // Waits until the end of the frame before touching the scene's counter and dialogs.
	        yield return new WaitForEndOfFrame();

	        // The fine is 5% of the money, truncated to a whole number: 1000 gives 50 and 19 gives
	        // 0. It is taken only once Task_24_Final is completed.
	        long fine = (long)(PlayerState.GetMoneyCount() * 0.05f);
	        if (fine > 0 && TaskUtils.IsTaskCompleted(Tasks.Task.Task_24_Final))
	        {
	            var moneyCount = PlayerState.AppendMoneyCount(-fine);
	            FindObjectOfType<CommonPotatoScene>().SetMoneyCount(moneyCount, true);
	            FindObjectOfType<PotatoDialogsContainer>()
	                    .ShowOneButtonDialog("social_parasite_fine_dialog_title",
	                            "social_parasite_fine_dialog_message");
	        }
	    }
	}
}
