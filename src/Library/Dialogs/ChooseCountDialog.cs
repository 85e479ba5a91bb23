/*
 * Wraps a ChooseCountView as a dialog with accept and cancel buttons. Awake caches the view and
 * routes its count changes to OnCountChanged. Setup passes the rate and bounds on to the view. The
 * accept button hands the view's current rate and count to the apply handler, then hides the
 * dialog. The _active flag is set by Show and cleared by accept or Hide, so only the first accept
 * click applies.
 */
using Branovia.PotatoBaron.Library.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.Dialogs
{
	[RequireComponent(typeof(ChooseCountView))]
	public class ChooseCountDialog : Dialog
	{
		[SerializeField]
		private Button _acceptButton;
		[SerializeField]
		private Button _cancelButton;
		
		private ApplyHandler _onApply;
		private bool _active;
		
		protected ChooseCountView CountView { get; private set; }

		private void Awake()
		{
			CountView = GetComponent<ChooseCountView>();
			CountView.OnCountChanged += OnCountChanged;
		}
		
		protected override void Start()
		{
			base.Start();

			_acceptButton.onClick.AddListener(() =>
			{
				if (_active)
				{
					_active = false;
					// _onApply is called without a null check, so SetApplyHandler must run before
					// the dialog can be accepted.
					_onApply(CountView.Rate, CountView.Count);
					Hide();
				}
			});

			_cancelButton.onClick.AddListener(Hide);
		}

		protected virtual void OnCountChanged(long count, float rate)
		{
		}
		
		public ChooseCountDialog Setup(float rate, long minCount, long maxCount,
			ChooseCountView.ResultValueCalculator calcResultValue = null)
		{
			CountView.Setup(rate, minCount, maxCount, calcResultValue);
			return this;
		}

		public ChooseCountDialog SetApplyHandler(ApplyHandler onApply)
		{
			_onApply = onApply;
			return this;
		}

		public override void Show(RectTransform parentTransform)
		{
			base.Show(parentTransform);
			_active = true;
		}

		public override void Hide()
		{
			_active = false;
			base.Hide();
		}
		
		public delegate void ApplyHandler(float rate, long count);
	}
}
