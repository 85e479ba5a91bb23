/*
 * Scene fills: _text (LocalizedText).
 * Counts down from a start time (DateTime ticks, UTC) over a duration in ticks, showing the time
 * left each frame as h:mm:ss, or mm:ss under an hour. OnCountdownEnd is raised once when the
 * time runs out; StopCountdown stops it without raising.
 */
using System;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.View
{
	public class CountdownTimer : MonoBehaviour
	{
		[SerializeField]
		private LocalizedText _text;

		private long _endTicks;
		private bool _running;

		public event CountdownEndHandler OnCountdownEnd;

		private void Update()
		{
			if (!_running)
				return;

			var left = _endTicks - DateTime.UtcNow.Ticks;
			if (left <= 0)
			{
				_running = false;
				ShowTime(0);
				// A handler may start the countdown again.
				OnCountdownEnd?.Invoke();
			}
			else
			{
				ShowTime(left);
			}
		}

		public void StartCountdown(long startTicks, long durationTicks)
		{
			_endTicks = startTicks + durationTicks;
			_running = true;
			ShowTime(Math.Max(0, _endTicks - DateTime.UtcNow.Ticks));
		}

		public void StopCountdown()
		{
			_running = false;
		}

		private void ShowTime(long ticks)
		{
			// Rounds up, so the last second shows 00:01 rather than 00:00.
			var time = TimeSpan.FromSeconds(Math.Ceiling(ticks / (double)TimeSpan.TicksPerSecond));
			_text.SetExactText(time.TotalHours >= 1
				? (int)time.TotalHours + time.ToString(@"\:mm\:ss")
				: time.ToString(@"mm\:ss"));
		}

		public delegate void CountdownEndHandler();
	}
}
