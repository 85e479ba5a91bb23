/*
 * Drives a timed-effect button that is switched on by watching an ad video, or at once if the
 * no-ads purchase is owned. Pointer events from EffectButton set a pressed flag, and releasing a
 * pressed button calls PlayVideo. PlayVideo may show a confirm dialog and set a waiting flag, and
 * a finished video stores the use time through EffectUtils. Every change passes through
 * UpdateViewState, which maps the pressed flag, the waiting flag and the saved EffectState to one
 * view state. OnStateChanged then feeds that state to the Animator and starts the matching
 * countdown timer.
 */
using System;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Library.Common;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.View;
using DefaultNamespace;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game.Effects
{
    public class VideoEffectView : MonoBehaviour, EffectButton.IEffectButtonCallback
    {
        [SerializeField]
        private CountdownTimer _activeCountdown;

        [SerializeField]
        private CountdownTimer _lockCountdown;

        [SerializeField]
        private Color _defaultColor;

        [SerializeField]
        private Color _pressedColor;

        private Animator _animator;
        private int _stateHash = Animator.StringToHash("state");

        [SerializeField]
        private EffectType _type;
        /// <summary>
        /// _viewState is what the button shows. _state is the timing state last read from
        /// EffectUtils, refreshed only at start, when a timer ends and when a video completes.
        /// </summary>
        private EffectViewState _viewState;
        private EffectState _state;
        private bool _pressed;
        private bool _waiting;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            // Registers with the sibling EffectButton in Awake, so the callback is set before any
            // pointer event arrives.
            GetComponent<EffectButton>().Callback = this;
        }

        private void Start()
        {
            // When either timer runs out, the state is read again from the saved times, moving
            // Active to Locked and Locked to Free.
            _activeCountdown.OnCountdownEnd += () =>
            {
                _state = EffectUtils.GetState(_type);
                UpdateViewState();
            };
            _lockCountdown.OnCountdownEnd += () =>
            {
                _state = EffectUtils.GetState(_type);
                UpdateViewState();
            };

            _state = EffectUtils.GetState(_type);
            GetComponent<Image>().color = _defaultColor;
            UpdateViewState();
        }

        public void PlayVideo()
        {
            Debug.Log("[VideoEffectView] PlayVideo : " + _type);
            if (!PremPurchaseUtils.IsPurchased(PremPurchase.NoAd))
            {
                string title, message;
                switch (_type)
                {
                    case EffectType.Autocollect:
                        title = "watch_video_for_auto_dialog_title";
                        message = "watch_video_for_auto_dialog_message";
                        break;
                    case EffectType.X2:
                        title = "watch_video_for_x2_dialog_title";
                        message = "watch_video_for_x2_dialog_message";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Waiting shows while the dialog is open. Both the confirm action and the hidden
                // handler clear it, so closing the dialog either way restores the button.
                _waiting = true;
                var dialog = FindObjectOfType<DialogsContainer>().ShowTwoButtonsDialog(title, message, () =>
                {
                    // The flag is cleared before the video starts, so during playback the button
                    // shows its saved state.
                    _waiting = false;
                    UpdateViewState();

                    Context.AdsHelper.PlayVideo(OnVideoShown);
                }, null);

                dialog.AddHiddenHandler(o =>
                {
                    _waiting = false;
                    UpdateViewState();
                });

                UpdateViewState();
            }
            else
            {
                // No-ads owners get the effect at once, with no dialog and no video.
                OnVideoShown();
            }
        }

        protected virtual void OnVideoShown()
        {
            // Storing the current time restarts the active period. Derived classes call this base
            // first and then read State.
            EffectUtils.SetUseTime(_type, DateTime.UtcNow.Ticks);
            _state = EffectUtils.GetState(_type);
            UpdateViewState();
        }

        private void UpdateViewState()
        {
            // Pressed outranks waiting, which outranks the saved timing state, and a Constant
            // effect shows as Active.
            if (_pressed)
            {
                _viewState = EffectViewState.Pressed;
            }
            else if (_waiting)
            {
                _viewState = EffectViewState.Waiting;
            }
            else
            {
                switch (_state)
                {
                    case EffectState.Free:
                        _viewState = EffectViewState.Free;
                        break;
                    case EffectState.Constant:
                    case EffectState.Active:
                        _viewState = EffectViewState.Active;
                        break;
                    case EffectState.Countdown:
                        _viewState = EffectViewState.Locked;
                        break;
                }
            }

            Debug.Log("[VideoEffectView] UpdateViewState : " + _viewState);
            OnStateChanged();
        }

        protected virtual void OnStateChanged()
        {
            _animator.SetInteger(_stateHash, (int)_viewState);
            switch (_viewState)
            {
                case EffectViewState.Free:
                {
                    _activeCountdown.StopCountdown();
                    _lockCountdown.StopCountdown();
                    break;
                }
                case EffectViewState.Pressed:
                    break;
                case EffectViewState.Waiting:
                    break;
                case EffectViewState.Active:
                {
                    _lockCountdown.StopCountdown();
                    _activeCountdown.StopCountdown();
                    // Stopping both timers first leaves only one running. The active timer counts
                    // from the use time over the effect duration.
                    _activeCountdown.StartCountdown(EffectUtils.GetUseTime(_type), EffectUtils.GetEffectDuration(_type));
                    break;
                }
                case EffectViewState.Locked:
                    _activeCountdown.StopCountdown();
                    _lockCountdown.StopCountdown();
                    // The lock timer starts where the active period ends, at use time plus effect
                    // duration, and runs for the countdown duration.
                    _lockCountdown.StartCountdown(EffectUtils.GetUseTime(_type) + EffectUtils.GetEffectDuration(_type),
                        EffectUtils.GetCountdownDuration(_type));
                    break;
            }
        }

        public void OnPointerDown()
        {
            // Only a Free button can be pressed, so active, locked and waiting buttons ignore
            // touches.
            if (_viewState == EffectViewState.Free)
            {
                _pressed = true;
                GetComponent<Image>().color = _pressedColor;
                Context.SoundPlayer.PlaySound("sound_click", 0.5f);
                UpdateViewState();
            }
        }
        
        public void OnPointerUp()
        {
            // A release counts only if the press was accepted, since _viewState becomes Pressed
            // only in OnPointerDown.
            if (_viewState == EffectViewState.Pressed)
            {
                _pressed = false;
                GetComponent<Image>().color = _defaultColor;
                UpdateViewState();
                
                PlayVideo();
            }
        }

        public EffectViewState ViewState => _viewState;

        public EffectState State => _state;
    }
}
