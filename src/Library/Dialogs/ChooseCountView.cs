/*
 * Holds a count kept within a range, with less and more buttons that step it either by a fixed
 * ChangeStep or by a step scaled to the count's order of magnitude. Setup stores the rate and
 * bounds and starts the count at the maximum. Every later change goes through SetCount, which
 * clamps the count, redraws the labels and raises OnCountChanged. The result label shows count
 * times rate rounded up, or the value of a supplied calculator.
 */
using Branovia.PotatoBaron.Library.Utils;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.Dialogs
{
	public class ChooseCountView : MonoBehaviour
	{
		[Tooltip("Can be null")]
		[SerializeField]
		private LocalizedText _rateText;
		[SerializeField]
		private string _rateTextKey;
		
		[SerializeField]
		private LocalizedText _countText;
		[SerializeField]
		private string _countTextKey;
		
		[Tooltip("Can be null")]
		[SerializeField]
		private LocalizedText _resultValueText;
		[SerializeField]
		private string _resultTextKey;
		
		[SerializeField]
		private Button _lessButton;
		[SerializeField]
		private Button _moreButton;

		private ResultValueCalculator _calcResultValue;
		
		private float _rate;
		private long _minCount;
		private long _maxCount;
		private long _count;
		private long _changeStep;

		public event CountChangeHandler OnCountChanged;

		protected virtual void Start()
		{
			_lessButton.onClick.AddListener(Less);
			_moreButton.onClick.AddListener(More);
		}

		public void Setup(float rate, long minCount, long maxCount,
			ResultValueCalculator calcResultValue = null)
		{
			_rate = rate;
			if (_rateText != null)
			{
				_rateText.SetText(_rateTextKey, rate);
			}
			
			_minCount = minCount;
			_maxCount = maxCount;
			_calcResultValue = calcResultValue;
			
			// Starting at _maxCount makes the picker open on the largest allowed amount; Setup
			// raises OnCountChanged itself so listeners see this first value.
			_count = _maxCount;
			UpdateView();

			OnCountChanged?.Invoke(Count, Rate);
		}

		protected virtual void UpdateView()
		{
			// An empty _countTextKey falls back to a plain format string with the count as text;
			// _countText is used with no null check, unlike the two optional labels.
			if (!string.IsNullOrEmpty(_countTextKey))
				_countText.SetText(_countTextKey, _count);
			else
				_countText.SetText("{0:0}", _count.ToString());
			Debug.Log("[CCV] UpdateView : " + _count + "; " + (_resultValueText != null) +"; " + (_calcResultValue == null) + "; " + MathA.Ceil(_count * (decimal) _rate) + "; ");
			if ( _resultValueText != null)
			{
				// Without a calculator the result is the product, taken in decimal, rounded up by
				// MathA.Ceil, e.g. count 3 at rate 1.5 gives 4.5 and shows 5.
				long resultValue = _calcResultValue == null ? MathA.Ceil(_count * (decimal) _rate) : _calcResultValue(_count, _rate);
				_resultValueText.SetText(_resultTextKey, resultValue);
			}
		}

		private void More()
		{
			if (_changeStep != 0)
			{
				SetCount(_count + _changeStep);
			}
			else
			{
				// Steps by the power of ten at or below the count: 9 becomes 10, 10 becomes 20, 95
				// becomes 105, 100 becomes 200.
				if (_count < 10)
					SetCount(_count + 1);
				else if (_count < 100)
					SetCount(_count + 10);
				else if (_count < 1_000)
					SetCount(_count + 100);
				else if (_count < 10_000)
					SetCount(_count + 1_000);
				else if (_count < 100_000)
					SetCount(_count + 10_000);
				else if (_count < 1_000_000)
					SetCount(_count + 100_000);
				else if (_count < 10_000_000)
					SetCount(_count + 1_000_000);
				else if (_count < 100_000_000)
					SetCount(_count + 10_000_000);
				else
					SetCount(_count + 100_000_000);
			}
		}

		private void Less()
		{
			if (_changeStep != 0)
			{
				SetCount(_count - _changeStep);
			}
			else
			{
				// Uses <= so an exact power of ten steps down by the smaller step, mirroring More:
				// 100 becomes 90, and More takes 90 back to 100.
				if (_count <= 10)
					SetCount(_count - 1);
				else if (_count <= 100)
					SetCount(_count - 10);
				else if (_count <= 1_000)
					SetCount(_count - 100);
				else if (_count <= 10_000)
					SetCount(_count - 1_000);
				else if (_count <= 100_000)
					SetCount(_count - 10_000);
				else if (_count <= 1_000_000)
					SetCount(_count - 100_000);
				else if (_count <= 10_000_000)
					SetCount(_count - 1_000_000);
				else if (_count <= 100_000_000)
					SetCount(_count - 10_000_000);
				else
					SetCount(_count - 100_000_000);
			}
		}

		public void SetCount(long count)
		{
			_count = MathA.Clamp(count, _minCount, _maxCount);
			UpdateView();
			OnCountChanged?.Invoke(Count, Rate);
		}

		public long Count
		{
			get { return _count; }
		}
		
		public float Rate
		{
			get { return _rate; }
		}
		
		public string RateTextKey
		{
			get { return _rateTextKey; }
			set
			{
				_rateTextKey = value;
				if (_rateText != null)
				{
					_rateText.SetText(_rateTextKey, _rate);
				}
				UpdateView();
			}
		}

		public string CountTextKey
		{
			get { return _countTextKey; }
			set
			{
				_countTextKey = value;
				UpdateView();
			}
		}
		
		public string ResultTextKey
		{
			get { return _resultTextKey; }
			set
			{
				_resultTextKey = value;
				UpdateView();
			}
		}

		public LocalizedText CountText
		{
			get { return _countText; }
		}
		
		/// <summary>
		/// Zero, the default, selects the magnitude-based steps; any other value is added or
		/// subtracted as is.
		/// </summary>
		public long ChangeStep
		{
			get { return _changeStep; }
			set
			{
				_changeStep = value;
			}
		}

		public delegate void CountChangeHandler(long count, float rate);
		public delegate long ResultValueCalculator(long count, float rate);
	}
}
