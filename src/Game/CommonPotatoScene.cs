/*
 * Scene behaviour shared by the location scenes. It holds the money, potato and vegetable counters
 * shown on screen, loads a location's scene on request and routes the back key. On Start the three
 * counters are filled from PlayerState without animation. After that, other code keeps them in
 * step through the Set and Add methods, which change only the local copy and its CounterText and
 * never PlayerState. A location change must first pass a task check and then a LocationUtils
 * unlock check before the scene loads.
 */
using System;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Library.Common;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game
{
    public class CommonPotatoScene : CommonScene
    {
        [SerializeField]
        private Image _moneyCounterIcon;

        [SerializeField]
        private CounterText _moneyCounterText;
        /// <summary>
        /// Local copy of the shown money value, compared with new values to pick the up or down
        /// sound.
        /// </summary>
        private long _moneyCount;

        [SerializeField]
        private Image _potatoCounterIcon;

        [SerializeField]
        private CounterText _potatoCounterText;

        private long _potatoCount;

        [SerializeField]
        private Image _vegetableCounterIcon;

        [SerializeField]
        private CounterText _vegetablesCounterText;

        private long _vegetablesCount;

        protected override void Start()
        {
            // Counters start unanimated, so entering a scene plays no money sound.
            SetMoneyCount(PlayerState.GetMoneyCount(), false);
            SetPotatoCount(PlayerState.GetPotatoCount(), false);
            SetVegetablesCount(PlayerState.GetVegetableCount(), false);
        }

        public void ChangeLocation(Location location)
        {
            // Every location except Home stays closed until the tractor-price task is done. This
            // check runs before the money unlock check, so an early player sees the general locked
            // toast.
            if (location != Location.Home && !TaskUtils.IsTaskCompleted(Task.Task_05_01_TractorPrice))
            {
                FindObjectOfType<PotatoDialogsContainer>().ShowToast("locked_toast");
                return;
            }

            if (!LocationUtils.IsUnlocked(location))
            {
                FindObjectOfType<PotatoDialogsContainer>().ShowToast("location_locked_by_money_toast");
                return;
            }
            
            // Scene names must match the scenes in the build, and an enum value without a case
            // throws.
            switch (location)
            {
                case Location.Home:
                    SceneManager.LoadScene("location_home");
                    break;
                case Location.Market:
                    SceneManager.LoadScene("location_market");
                    break;
                case Location.Forest:
                    SceneManager.LoadScene("location_forest");
                    break;
                case Location.Syberia:
                    SceneManager.LoadScene("location_syberia");
                    break;
                case Location.Mars:
                    SceneManager.LoadScene("location_mars");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void OnBackKey()
        {
            // An open dialog takes the back key first, and the game quits only when no dialog
            // handles it.
            if (FindObjectOfType<DialogsContainer>().OnBackKey()) return;
            Quit();
        }

        public void SetMoneyCount(long count, bool animated = true)
        {
            // The sound plays only for an animated change to a different value: going from 50 to
            // 80 plays the up sound, and 80 to 80 plays nothing.
            if (animated && count != _moneyCount)
            {
                Context.SoundPlayer.PlaySound(count > _moneyCount ? "sound_money_up" : "sound_money_down", 0.5f);
            }

            _moneyCount = count;
            _moneyCounterText.SetRealValue(_moneyCount, animated);
        }

        public void AddMoneyCount(long addedCount, bool animated)
        {
            if (animated && addedCount != 0)
            {
                Context.SoundPlayer.PlaySound(addedCount > 0 ? "sound_money_up" : "sound_money_down", 0.5f);    
            }
            
            // Adds to the local value without reading PlayerState, and the result is not clamped,
            // so a negative addedCount can take it below zero.
            _moneyCount += addedCount;
            _moneyCounterText.SetRealValue(_moneyCount, animated);
        }

        public void SetPotatoCount(long count, bool animated)
        {
            // Potato and vegetable counters change without sound; only money plays one.
            _potatoCount = count;
            _potatoCounterText.SetRealValue(_potatoCount, animated);
        }

        public void AddPotatoCount(long addedCount, bool animated = true)
        {
            _potatoCount += addedCount;
            _potatoCounterText.SetRealValue(_potatoCount, animated);
        }

        public void SetVegetablesCount(long count, bool animated = true)
        {
            _vegetablesCount = count;
            _vegetablesCounterText.SetRealValue(_vegetablesCount, animated);
        }

        public void AddVegetablesCount(long addedCount, bool animated = true)
        {
            _vegetablesCount += addedCount;
            _vegetablesCounterText.SetRealValue(_vegetablesCount, animated);
        }

        public Image MoneyCounterIcon => _moneyCounterIcon;

        public Image PotatoCounterIcon => _potatoCounterIcon;

        public Image VegetableCounterIcon => _vegetableCounterIcon;
    }
}
