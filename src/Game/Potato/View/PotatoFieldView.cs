/*
 * Shows a whole field of passive bushes as one touchable unit with a countdown timer and a heal
 * button. Awake gathers the child bushes and wires up the button and timer. A state assigned to
 * the field is passed to every child and decides whether the heal button shows. MovePotatos flies
 * every child bush and reports completion once.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game.Potato.View
{
    // Поле с кустами картошкии
    public class PotatoFieldView : ActivePotatoView, IPointerDownHandler
    {
        public delegate void HealFieldCallback(PotatoFieldView fieldView);

        [SerializeField]
        private CountdownTimer _timer;

        [SerializeField]
        private Button _healButton;

        // Кусты на поле
        private IReadOnlyCollection<PassiveSinglePotatoView> _potatoViews;

        // Событие при лечении поля
        private HealFieldCallback _healFieldCallback;

        private void Awake() {
            // Includes inactive children, so bushes hidden at start still follow the field's
            // state.
            _potatoViews = GetComponentsInChildren<PassiveSinglePotatoView>(true).ToList().AsReadOnly();
            // Calls the stored callback without a null check, so SetHealFieldCallback must run
            // before the button can be clicked.
            _healButton.onClick.AddListener(() => { _healFieldCallback(this); });

            _timer.OnCountdownEnd += OnCountdownEnd;
        }

        private void OnCountdownEnd() {
            _timer.StopCountdown();
            _timer.gameObject.SetActive(false);
        }

        public override void SetVisible(bool visible) {
            base.SetVisible(visible);
            // Any running countdown stops on both show and hide; SetupTimer must be called again
            // to restart it.
            _timer.StopCountdown();
            _timer.gameObject.SetActive(visible);
            _healButton.gameObject.SetActive(visible);
        }

        public void OnPointerDown(PointerEventData eventData) {
            CollectPotato();
        }

        public void MovePotatos(ProgressObjectsController progressObjectsController, CommonPotatoScene potatoScene,
            ProgressGameObject.CompleteHandler onComplete) {
            bool complete = false;

            foreach (var potatoView in _potatoViews) {
                // Only the first child receives onComplete, so the callback runs once per field;
                // if the field has no children, it never runs.
                potatoView.MovePotato(progressObjectsController, potatoScene, complete ? null : onComplete);
                if (!complete) {
                    complete = true;
                }
            }
        }

        public void SetupTimer(long startTime, long duration) {
            _timer.gameObject.SetActive(true);
            _timer.StartCountdown(startTime, duration);
        }

        public void SetHealFieldCallback(HealFieldCallback healFieldCallback) {
            _healFieldCallback = healFieldCallback;
        }

        public override PotatoStateItem StateItem {
            get => PotatoStateItem;
            set
            {
                base.StateItem = value;

                foreach (var potatoView in _potatoViews) {
                    potatoView.StateItem = value;
                }

                // Shown only for Bug05, Bug06 and Rot06; the assigned value must not be null,
                // because its State is read here.
                _healButton.gameObject.SetActive(PotatoStateItemsContainer.HealPotatoStates.Contains(PotatoStateItem.State));
            }
        }
    }
}
