/*
 * Base of the animators. A started animation advances Progress from 0 to 1 over Duration seconds,
 * one step each frame; each step applies the value through the Interpolator (linear when null).
 * At 1 it stops and calls the complete handler, which may start the next animation. Stop ends it
 * without calling the handler.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Library.View
{
	public abstract class ProgressGameObject : MonoBehaviour
	{
		[SerializeField]
		private float _duration = 1f;

		private float _progress;
		private bool _running;
		private CompleteHandler _onComplete;

		private void Update()
		{
			if (!_running)
				return;

			Progress = _duration > 0 ? Mathf.Min(1f, _progress + Time.deltaTime / _duration) : 1f;
			if (_progress < 1f)
				return;

			_running = false;
			var onComplete = _onComplete;
			_onComplete = null;
			onComplete?.Invoke(gameObject);
		}

		protected void StartProgress(CompleteHandler onComplete)
		{
			_onComplete = onComplete;
			_running = true;
			Progress = 0;
		}

		public void Stop()
		{
			_running = false;
			_onComplete = null;
		}

		protected abstract void Apply(float value);

		public float Duration
		{
			get { return _duration; }
			set { _duration = value; }
		}

		public float Progress
		{
			get { return _progress; }
			set
			{
				_progress = value;
				Apply(Interpolator == null ? value : Interpolator.Apply(value));
			}
		}

		public IInterpolator Interpolator { get; set; }

		public delegate void CompleteHandler(GameObject gameObject);
	}
}
