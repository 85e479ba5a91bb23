/*
 * Draws one passive bush sprite for its state and can fly that bush to the potato counter. Awake
 * records the start position and scale and checks the sprite array. Assigning StateItem swaps the
 * sprite and offset, either at once or after a random delay. MovePotato marks the bush as moving,
 * and no redraw happens until OnMoveCompleted stops the flight components, runs the callback and
 * draws the bush again.
 */
using System.Collections;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Potato.View
{
    // Куст картошки без функционала
    [RequireComponent(typeof(SpriteRenderer))]
    public class PassiveSinglePotatoView : PotatoView
    {
        [Header("Order by PotatoState enum")]
        [SerializeField]
        private Sprite[] _potatoSprites;

        // Изначальная позиция
        private Vector3 _initPosition;

        // Изначальная величина
        private Vector3 _initScale;

        // Спрайт
        private SpriteRenderer _image;

        // Куст двигается
        private bool _moving;

        // Событие при окончании полёта
        private ProgressGameObject.CompleteHandler _onComplete;

        private void Awake() {
            _initPosition = transform.position;
            _initScale = transform.localScale;

            _image = GetComponent<SpriteRenderer>();

            // Sprites are indexed by the state's integer value, so the array needs one sprite per
            // enum name, in enum order; a mismatch throws at startup.
            if (_potatoSprites.Length != PotatoState.GetNames(typeof(PotatoState)).Length) {
                throw new System.SystemException("Potato sprites count not match potato states count : '" + _potatoSprites.Length + " != " +
                                                 PotatoState.GetNames(typeof(PotatoState)).Length + "'.");
            }
        }

        private IEnumerator UpdateImageDelayed() {
            if (!_moving) {
                // Each bush waits its own random 0 to 5 seconds, so bushes on one field do not all
                // switch in the same frame.
                yield return new WaitForSeconds(Random.Range(0f, 5f));
                UpdateImage();
            }
        }

        private void UpdateImage() {
            // Checked again because a flight may have started during the delay; OnMoveCompleted
            // draws the skipped state after landing.
            if (_moving) {
                // Не изменяем если он уже двигается
                return;
            }

            // Reads the current state at draw time, so if several delayed updates overlap, the
            // latest assigned state is shown.
            _image.sprite = _potatoSprites[(int) PotatoStateItem.State];

            // With initial scale (2, 2) and Ok01's shift (0.067, -0.582), the bush sits 0.134 to
            // the right of and 1.164 below its start.
            transform.position = new Vector3(_initPosition.x + StateItem.Shift.x * _initScale.x, _initPosition.y + StateItem.Shift.y * _initScale.y, _initPosition.z);
            transform.localScale = _initScale;
        }

        // Полетел
        public void MovePotato(ProgressObjectsController progressObjectsController, CommonPotatoScene potatoScene, ProgressGameObject.CompleteHandler onComplete) {
            _moving = true;
            _onComplete = onComplete;
            progressObjectsController.ShowPotato(gameObject, gameObject, potatoScene.PotatoCounterIcon.gameObject, OnMoveCompleted);
        }

        // Полёт завершён
        private void OnMoveCompleted(GameObject o) {
            GetComponent<GameScalingObject>().Stop();
            GetComponent<GameMovingObject>().Stop();

            _moving = false;
            if (_onComplete != null) {
                _onComplete(o);
            }

            UpdateImage();
        }

        public override PotatoStateItem StateItem {
            get => PotatoStateItem;
            set
            {
                // The first assignment, final or Ok01 states, and a hidden bush update at once;
                // other changes use the delayed update.
                bool start = StateItem == null;
                base.StateItem = value;

                // Starts the coroutine only on an active object, because Unity cannot run
                // coroutines on an inactive one.
                if (!start && !StateItem.Final && StateItem.State != PotatoState.Ok01 && gameObject.activeInHierarchy) {
                    StartCoroutine(UpdateImageDelayed());
                } else {
                    UpdateImage();
                }
            }
        }
    }
}
