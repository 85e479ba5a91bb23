/*
 * Shows progress by shrinking or growing an image along one axis. Its centre shifts by half the
 * removed length, so one edge stays put. Awake stores the image's starting position and size, and
 * every SetProgress call scales from them, so Awake must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
	public class ResizeProgressBar : MonoBehaviour
	{
		public enum Direction
		{
			Left,
			Right,
			Top,
			Bot
		}

		[SerializeField] private Direction _direction;
		[SerializeField] private Image _backImage;
		[SerializeField] private Image _progressImage;

		private RectTransform _progressImageTransform;
		
		private Vector3 _initPosition;
		private Vector2 _initSize;

		private void Awake()
		{
			_progressImageTransform = _progressImage.GetComponent<RectTransform>();
			
			_initPosition =
				new Vector3(
					_progressImageTransform.localPosition.x,
					_progressImageTransform.localPosition.y,
					_progressImageTransform.localPosition.z);

			_initSize =
				new Vector2(
					_progressImageTransform.sizeDelta.x,
					_progressImageTransform.sizeDelta.y);
		}

		public void SetProgress(float progress)
		{
			// Values outside 0 to 1 are clamped, so 1.5 shows a full bar and -2 shows an empty
			// one.
			progress = Mathf.Clamp01(progress);
			switch (_direction)
			{
				case Direction.Left:
					// With a centred pivot, the left edge stays fixed. For a width of 200 and
					// progress 0.25, the width becomes 50 and the centre moves 75 left, keeping
					// the left edge 100 left of the start.
					_progressImageTransform.sizeDelta = new Vector2(_initSize.x * progress, _initSize.y);
					_progressImageTransform.localPosition =
						new Vector3(
							_initPosition.x - _initSize.x * (1f - progress) * 0.5f,
							_initPosition.y,
							_initPosition.z);
					break;
				case Direction.Right:
					// The mirror of Left: the centre moves right, so the right edge stays fixed.
					_progressImageTransform.sizeDelta = new Vector2(_initSize.x * progress, _initSize.y);
					_progressImageTransform.localPosition =
						new Vector3(
							_initPosition.x + _initSize.x * (1f - progress) * 0.5f,
							_initPosition.y,
							_initPosition.z);
					break;
				case Direction.Top:
					// Moving the centre up by half the lost height keeps the top edge fixed.
					_progressImageTransform.sizeDelta = new Vector2(_initSize.x, _initSize.y * progress);
					_progressImageTransform.localPosition =
						new Vector3(
							_initPosition.x,
							_initPosition.y + _initSize.y * (1f - progress) * 0.5f,
							_initPosition.z);
					break;
				case Direction.Bot:
					// Moving the centre down keeps the bottom edge fixed.
					_progressImageTransform.sizeDelta = new Vector2(_initSize.x, _initSize.y * progress);
					_progressImageTransform.localPosition =
						new Vector3(
							_initPosition.x,
							_initPosition.y - _initSize.y * (1f - progress) * 0.5f,
							_initPosition.z);
					break;
				default:
					// Reached only if _direction holds a value outside the four named ones.
					throw new ArgumentOutOfRangeException();
			}
		}

		public Image BackImage
		{
			get { return _backImage; }
		}

		public Image ProgressImage
		{
			get { return _progressImage; }
		}
	}
}
