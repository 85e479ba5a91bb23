/*
 * Stand-in for the VoxelBusters Native Plugins entry points: NPBinding hands out the game-services,
 * cloud and billing stand-ins (Billing can be replaced, e.g. by a test), NPSettings holds the
 * billing products the host configures, and the demo base class and utility namespace exist for
 * the code that refers to them.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static GameServices GameServices { get; set; } = new GameServices();
        public static CloudServices CloudServices { get; set; } = new CloudServices();
        public static Billing Billing { get; set; } = new Billing();
    }

    public static class NPSettings
    {
        public static BillingSettings Billing { get; } = new BillingSettings();
    }

    public class BillingSettings
    {
        public BillingProduct[] Products { get; set; } = new BillingProduct[0];
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
    }
}

namespace VoxelBusters.Utility
{
    internal static class UtilityNamespace
    {
    }
}
