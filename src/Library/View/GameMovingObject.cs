/*
 * Moves its object's position from one point to another, straight or along a quadratic curve
 * bent towards a middle control point.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Library.View
{
	public class GameMovingObject : ProgressGameObject
	{
		private Vector3 _from;
		private Vector3 _middle;
		private Vector3 _to;

		public void Move(Vector3 from, Vector3 to, CompleteHandler onComplete)
		{
			// A control point halfway between the ends gives a straight line at even speed.
			Move(from, (from + to) * 0.5f, to, onComplete);
		}

		public void Move(Vector3 from, Vector3 middle, Vector3 to, CompleteHandler onComplete)
		{
			_from = from;
			_middle = middle;
			_to = to;
			StartProgress(onComplete);
		}

		protected override void Apply(float t)
		{
			var u = 1 - t;
			transform.position = _from * (u * u) + _middle * (2 * u * t) + _to * (t * t);
		}
	}
}
