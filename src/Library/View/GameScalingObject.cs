/*
 * Scales its object from one local scale to another.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Library.View
{
	public class GameScalingObject : ProgressGameObject
	{
		private Vector3 _from;
		private Vector3 _to;

		public void Scale(Vector3 from, Vector3 to, CompleteHandler onComplete)
		{
			_from = from;
			_to = to;
			StartProgress(onComplete);
		}

		protected override void Apply(float t)
		{
			transform.localScale = _from + (_to - _from) * t;
		}
	}
}
