/*
 * Animates a sprite flying from one scene object to another, using pooled game objects. Each
 * flight runs a scale pulse and a move side by side, then calls a completion handler. The handler
 * is kept in _activeProgressObjects from the start of the move until it finishes, and EndAllMoves
 * runs every handler still held there. Awake must run before any ShowPotato call, since it creates
 * the pool and the map.
 */
using UnityEngine;
using Branovia.PotatoBaron.Library.View;
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Library.Collections;

namespace Branovia.PotatoBaron.Game
{
	public class ProgressObjectsController : MonoBehaviour
	{

		[SerializeField]
		private GameObject _progressObject;

		private Pool<GameObject> _progressObjectsPool;
		private Dictionary<GameObject, ProgressGameObject.CompleteHandler> _activeProgressObjects;

		/// <summary>
		/// Total length of one flight. The scale steps (0.2 + 0.4 + 0.4) and the move steps (0.1 +
		/// 0.9) each add up to this value.
		/// </summary>
		[SerializeField]
		private float _duration = 0.9f;

		private void Awake()
		{
			_progressObjectsPool = new GameObjectPool(_progressObject);
			_activeProgressObjects = new Dictionary<GameObject, ProgressGameObject.CompleteHandler>();
		}

		private void OnActionCompleted(GameObject o, ProgressGameObject.CompleteHandler completeHandler)
		{
			// The object goes back to the pool and is hidden before the caller's handler runs; a
			// null handler is skipped.
			_progressObjectsPool.Free(o);
			o.SetActive(false);
			if (completeHandler != null)
			{
				completeHandler(o);
			}
		}

		public void ShowPotato(Sprite sprite, GameObject startObject, GameObject destObject, ProgressGameObject.CompleteHandler completeHandler)
		{
			GameObject progressObject = _progressObjectsPool.Obtain();
			progressObject.SetActive(true);
			progressObject.GetComponent<SpriteRenderer>().sprite = sprite;
			// The caller's handler is wrapped so the object is returned to the pool before that
			// handler sees it.
			ShowPotato(progressObject, startObject, destObject, (o) => OnActionCompleted(o, completeHandler));
		}

		public void ShowPotato(GameObject progressObject, GameObject startObject, GameObject destObject, ProgressGameObject.CompleteHandler completeHandler)
		{
			GameScalingObject gameScalingObject = progressObject.GetComponent<GameScalingObject>();
			gameScalingObject.Duration = _duration * 0.2f;
			Vector3 initScale = startObject.transform.localScale;
			// The object grows from the start object's scale to 1.2 times it, holds there, then
			// scales to the destination object's scale.
			gameScalingObject.Scale(
				initScale, 
				initScale * 1.2f,
				(go) => 
				{
					gameScalingObject.Duration = _duration * 0.4f;
					gameScalingObject.Scale(initScale * 1.2f, initScale * 1.2f, 
						(go1) =>
						{
							gameScalingObject.Duration = _duration * 0.4f;
							gameScalingObject.Scale(initScale * 1.2f, destObject.transform.localScale, null);
						});
					});

			Vector3 startPos = startObject.transform.position;
			// Both ends are placed at z = −1.
			startPos.z = -1;
			Vector3 destPos = destObject.transform.position;
			destPos.z = -1;
			Vector3 middlePos = new Vector3();
			// The curve bends across x = 0: a start on the left gets a middle x between 0.5 and
			// 2.5, a start on the right one between −2.5 and −0.5; its y is halfway between the
			// ends.
			if (startPos.x < 0)
			{
				middlePos.Set(Random.Range(0.5f, 2.5f), (startPos.y + destPos.y) / 2, -1);
			}
			else
			{
				middlePos.Set(Random.Range(-2.5f, -0.5f), (startPos.y + destPos.y) / 2, -1);
			}
			GameMovingObject gameMovingObject = progressObject.GetComponent<GameMovingObject>();

			_activeProgressObjects[progressObject] = completeHandler;
			gameMovingObject.Interpolator = new AccelerateInterpolator();
			gameMovingObject.Duration = _duration * 0.1f;
			// The first move goes from startPos to startPos, so it only holds for a tenth of the
			// duration (0.09 with the default 0.9) before the curved move takes the remaining
			// 0.81.
			gameMovingObject.Move(startPos, startPos, 
				(go) =>
				{
					gameMovingObject.Duration = _duration * 0.9f;
					gameMovingObject.Move(startPos, middlePos, destPos,
						(o) => { _activeProgressObjects[progressObject](o); _activeProgressObjects.Remove(progressObject); });
				});
		}

		public void EndAllMoves()
		{
			// Keys are copied to a list first because entries are removed inside the loop, which a
			// dictionary cannot allow during its own enumeration.
			List<GameObject> actionObjects = _activeProgressObjects.Keys.ToList();
			foreach (GameObject actionObject in actionObjects)
			{
				_activeProgressObjects[actionObject](actionObject);
				_activeProgressObjects.Remove(actionObject);
			}
		}
	}
}
