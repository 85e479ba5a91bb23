/*
 * Stand-in for the Facebook SDK's analytics (Facebook.Unity): Init marks the SDK initialised and
 * calls back, and app activation, app events and purchases are written to the log with their
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete = null)
        {
            IsInitialized = true;
            Debug.Log("[FB] Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("[FB] ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[FB] LogAppEvent: " + logEvent + " " + valueToSum + Format(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[FB] LogPurchase: " + logPurchase + " " + currency + Format(parameters));
        }

        private static string Format(Dictionary<string, object> parameters)
        {
            return parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }

    public static class AppEventName
    {
        public const string SpentCredits = "fb_mobile_spent_credits";
        public const string Rate = "fb_mobile_rate";
        public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
    }
}
