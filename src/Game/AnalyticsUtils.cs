/*
 * Turns game events into Facebook app events. Upgrade purchases are logged as spent credits,
 * opening the rating flow as a rate event, and finished tasks under the tutorial-completion event
 * name. Opening a premium item is logged as a checkout start, and premium purchases as logged
 * purchases. Each method builds a small parameter dictionary and makes a single FB call.
 */
using System.Collections.Generic;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using Facebook.Unity;

namespace Branovia.PotatoBaron.Game
{
    public static class AnalyticsUtils
    {
        public static void SendInGamePurchase(UpgradeShopItem item)
        {
            var parameters = new Dictionary<string, object>
            {
                {"purchase_name", item.Purchase.ToString()}
            };
            
            FB.LogAppEvent(AppEventName.SpentCredits, item.Price, parameters);
        }

        public static void SendRateOpened()
        {
            var parameters = new Dictionary<string, object>();
            FB.LogAppEvent(AppEventName.Rate, 1f, parameters);
        }

        public static void SendTaskCompleted(Task task)
        {
            var parameters = new Dictionary<string, object>();
            parameters["task_name"] = task.ToString();
            parameters["fb_success"] = 1;
            // Each finished task reuses the standard tutorial-completion event with fb_success set
            // to 1, and the task name tells the tasks apart.
            FB.LogAppEvent("fb_mobile_tutorial_completion", 1f, parameters);
        }

        public static void SendPremPurchaseOpened(PremShopItem item)
        {
            var parameters = new Dictionary<string, object>
            {
                {"purchase_name", item.Purchase.ToString()}
            };
            
            FB.LogAppEvent(AppEventName.InitiatedCheckout, item.Price, parameters);
        }

        public static void SendPremPurchase(PremShopItem item)
        {
            var parameters = new Dictionary<string, object>
            {
                {"purchase_name", item.Sku}
            };
            
            // Price is divided by 100, so it is held in cents: a Price of 199 is logged as 1.99
            // USD.
            FB.LogPurchase(item.Price / 100f, "USD", parameters);
        }
    }
}
