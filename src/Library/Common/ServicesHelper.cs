/*
 * Wraps the native game services for sign-in and sign-out, the achievement and leaderboard
 * screens, and score and achievement-progress reports. Availability is read once on enable, and
 * every call that takes a handler reports false at once when the services are unavailable. Showing
 * a screen signs the player in first if needed and then calls itself again from the sign-in
 * callback. Reports are fire and forget and only log their result. OnSignInChanged is raised
 * whenever sign-in or sign-out succeeds, or finds the user already in that state.
 */
using Branovia.PotatoBaron.Library.Common;
using UnityEngine;
using VoxelBusters.Utility;

using GameServices = VoxelBusters.NativePlugins.GameServices;
using LocalUser = VoxelBusters.NativePlugins.LocalUser;
using NPBinding = VoxelBusters.NativePlugins.NPBinding;



namespace Branovia.PotatoBaron.Library.Common
{
    public class ServicesHelper : MonoBehaviour
    {
        private OperationCompletedHandler _operationCompletedHandler;
        private bool _available;
        private bool _initialized;

        private void OnEnable()
        {
            _available = VoxelBusters.NativePlugins.NPBinding.GameServices.IsAvailable();
        }

        public bool IsSignedInServices()
        {
            return _available && VoxelBusters.NativePlugins.NPBinding.GameServices.LocalUser.IsAuthenticated;
        }

        /// <summary>
        /// When the user is already authenticated, listeners still get OnSignInChanged(true) before
        /// the handler runs, so they stay in step.
        /// </summary>
        public void SignInServices(OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            if (VoxelBusters.NativePlugins.NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                OnSignInChanged(true);
                completedHandler(true);
                return;
            }
            VoxelBusters.NativePlugins.NPBinding.GameServices.LocalUser.Authenticate
            (
                (success, error) =>
                {
                    if (success)
                    {
                        OnSignInChanged(true);
                    }
                    // The handler always runs after the event, and gets false without the event
                    // when authentication fails.
                    completedHandler(success);
                    UnityEngine.Debug.Log("[ServiceHelper] SignInServices : success='" + success + "'; error='" + error + "'");
                }
            );
        }

        public void SignOutServices(OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            // A user who is not signed in counts as a successful sign-out.
            if (!VoxelBusters.NativePlugins.NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                OnSignInChanged(false);
                completedHandler(true);
                return;
            }
            VoxelBusters.NativePlugins.NPBinding.GameServices.LocalUser.SignOut(
                (success, error) =>
                {
                    if (success)
                    {
                        OnSignInChanged(false);
                    }
                    completedHandler(success);
                    UnityEngine.Debug.Log("[ServiceHelper] SignOutServices : success='" + success + "'; error='" + error + "'");
                }
            );
        }

        public void ShowAchevs(OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            // After a successful sign-in the recursive call passes this check and opens the
            // screen.
            if (!IsSignedInServices())
            {
                SignInServices(success =>
                {
                    if (success)
                    {
                        ShowAchevs(completedHandler);
                    }
                    else
                    {
                        completedHandler(false);
                    }
                });
                return;
            }
            VoxelBusters.NativePlugins.NPBinding.GameServices.ShowAchievementsUI(
                (error) =>
                {
                    // Success means the callback returned a null or empty error string.
                    completedHandler(string.IsNullOrEmpty(error));
                    UnityEngine.Debug.Log("[ServiceHelper] ShowAchevs : error='" + error + "'");
                }
            );
        }

        public void ShowLeaderbord(string leaderboardId, OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            if (!IsSignedInServices())
            {
                SignInServices(success =>
                {
                    if (success)
                    {
                        ShowLeaderbord(leaderboardId, completedHandler);
                    }
                    else
                    {
                        completedHandler(false);
                    }
                });
                return;
            }
            // Always opens the all-time scope.
            VoxelBusters.NativePlugins.NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardId,
                VoxelBusters.NativePlugins.eLeaderboardTimeScope.ALL_TIME,
                (error) =>
                {
                    completedHandler(string.IsNullOrEmpty(error));
                    UnityEngine.Debug.Log("[ServiceHelper] ShowLeaderbord : error='" + error + "'");
                }
            );
        }

        /// <summary>
        /// Unlike SendAchiev, this sends without checking sign-in.
        /// </summary>
        public void SendScore(string leaderboardId, long value)
        {
            if (!_available)
            {
                return;
            }
            VoxelBusters.NativePlugins.NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardId, value,
                (success, error) =>
                {
                    UnityEngine.Debug.Log("[ServiceHelper] SendCoins : success='" + success + "'; error='" + error + "'");
                }
            );
        }

        /// <summary>
        /// Reports a single step.
        /// </summary>
        public void SendAchiev(string achievId)
        {
            SendAchiev(achievId, 1);
        }

        /// <summary>
        /// Turns a step count into a percentage of the steps the achievement needs. Example: 5
        /// steps needed and value 2 gives 40; value 7 gives 140, which is clamped to 100. A step
        /// count of 0 makes any positive value infinite, which the clamp also turns into 100.
        /// </summary>
        public void SendAchiev(string achievId, long value)
        {
            if (!_available || !IsSignedInServices())
            {
                return;
            }
            Debug.Log($"[ServicesHelper] SendUpAchiev : id='{achievId}'; v={value}; sv={value}; sc={VoxelBusters.NativePlugins.NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(achievId)}");
            var stepsCount = VoxelBusters.NativePlugins.NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(achievId);
            var successStepPercent = (value / (double) stepsCount) * 100.0;
            if (successStepPercent > 100)
            {
                successStepPercent = 100;
            }
            VoxelBusters.NativePlugins.NPBinding.GameServices.ReportProgressWithGlobalID(achievId, successStepPercent, 
                (success, error) =>
                {
                    UnityEngine.Debug.Log("[ServicesHelper] SendAchiev: success='" + success + "'; error='" + error +  "'");
                }
            );
        }

        public delegate void OperationCompletedHandler(bool success);

        public event SignInChangeHandler OnSignInChanged;

        public delegate void SignInChangeHandler(bool signed);
    }
}
