/*
 * Scene fills: _text (LocalizedText).
 * Shows a number through Format (a plain number by default). SetRealValue either shows the value
 * at once or counts from the shown value to it over _animationTime seconds.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Library.View
{
	public class CounterText : MonoBehaviour
	{
		[SerializeField]
		private LocalizedText _text;
		[SerializeField]
		private float _animationTime = 0.5f;

		private string _format = "{0:0}";
		private long _startValue;
		private long _value;
		private long _shownValue;
		private float _time;
		private bool _animating;

		private void Update()
		{
			if (!_animating)
				return;

			_time += Time.deltaTime;
			if (_time >= _animationTime)
			{
				_animating = false;
				Show(_value);
			}
			else
			{
				Show(_startValue + (long)((_value - _startValue) * (double)(_time / _animationTime)));
			}
		}

		public void SetRealValue(long value, bool animated)
		{
			_value = value;
			_startValue = _shownValue;
			_time = 0;
			_animating = animated && value != _shownValue;
			if (!_animating)
				Show(value);
		}

		private void Show(long value)
		{
			_shownValue = value;
			_text.SetExactText(string.Format(_format, value));
		}

		public string Format
		{
			get { return _format; }
			set
			{
				_format = value;
				Show(_shownValue);
			}
		}
	}
}
