/*
 * Runs the growth cycle for the potato slots of one serialized slot group. On Start it builds a
 * PotatoSlotInfo for each purchased slot from saved state, and Update then moves one slot per
 * frame through randomly chosen next states, saving every change through PotatoGrowUtils. Taps
 * come from the group's SinglePotatoView objects and, like auto-collection, go through
 * TryCollectPotato, which pays out potatoes or vegetables and reseeds the slot, or penalises a tap
 * on a bad final state. Slots without a view still grow and can be collected, just without
 * animation or sound. Awake must run before UpdateSlots, because the view list it builds is what
 * pairs views with slots.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Potato.View;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Game.Tasks.Achievements;
using Branovia.PotatoBaron.Library.Collections;
using Branovia.PotatoBaron.Library.Common;
using Branovia.PotatoBaron.Library.Utils;
using UnityEngine;

namespace Branovia.PotatoBaron.Game
{
	public class ManualSlotGroupController : MonoBehaviour
	{
		/// <summary>
		/// Runtime record for one purchased slot; View is null when no scene view belongs to the
		/// slot. UpdateTime holds the UTC ticks of the next growth step and Duration is the group's
		/// cycle length that each step is drawn from. BadBlocked is set after a manual tap on a bad
		/// final state so that further taps are ignored.
		/// </summary>
		private class PotatoSlotInfo
		{
			public readonly PotatoSlot Slot;
			public readonly PotatoView View;

			public PotatoStateItem StateItem;
			public long UpdateTime;
			public bool BadBlocked;
			public long Duration;

			public PotatoSlotInfo(PotatoSlot slot, PotatoView view)
			{
				Slot = slot;
				View = view;
			}
		}

		/// <summary>
		/// One of these is picked at random when growth reaches a final state that is not a
		/// vegetable.
		/// </summary>
		private static readonly string[] GrowSounds = { "sound_grow_1", "sound_grow_2", "sound_grow_3" };

		[SerializeField]
		private PotatoSlotGroup _potatoSlotGroup;

		private GameLocationViewController _locationViewController;
		private CommonPotatoScene _commonPotatoScene;
		private TaskController _taskController;
		private AchievementsController _achievementsController;

		/// <summary>
		/// Views in the scene whose Slot belongs to this controller's group; filled once in Awake.
		/// </summary>
		private ReadOnlyCollection<SinglePotatoView> _potatoViews;

		/// <summary>
		/// One entry per purchased slot, rebuilt by UpdateSlots and walked round-robin by Update
		/// through _updateIndex.
		/// </summary>
		private readonly System.Collections.Generic.List<PotatoSlotInfo> _slotInfos = new System.Collections.Generic.List<PotatoSlotInfo>();
		private int _updateIndex;

		private void Awake()
		{
			var slotGroup = PotatoSlotGroupsContainer.Get(_potatoSlotGroup);
			// Searches the whole scene and keeps only the views whose slot is in this group, so
			// views of other groups are ignored.
			_potatoViews = FindObjectsOfType<SinglePotatoView>().Where(view => slotGroup.Slots.Contains(view.Slot)).ToList().AsReadOnly();
			foreach (var potatoView in _potatoViews)
			{
				potatoView.OnCollect += OnPotatoHoover;
			}

		    _locationViewController = GetComponent<GameLocationViewController>();
            _commonPotatoScene = GetComponent<CommonPotatoScene>();
            _taskController = FindObjectOfType<TaskController>();
			_achievementsController = FindObjectOfType<AchievementsController>();
        }

		private void Start()
		{
			UpdateSlots();
		}

		public void UpdateSlots()
		{
			// Each call starts over, so a slot's state comes only from saved data and not from the
			// previous list.
			_slotInfos.Clear();
			foreach (var slot in PotatoSlotGroupsContainer.Get(_potatoSlotGroup).Slots)
			{
				var optionalPotatoView = _potatoViews.FirstOrDefault(v => v.Slot == slot);
				// Unpurchased slots get no PotatoSlotInfo and their view is hidden, so they
				// neither grow nor accept taps.
				if (ShopUtils.IsPurchased(slot))
				{
					if (optionalPotatoView != null)
					{
						optionalPotatoView.SetVisible(true);
					}

					var potatoState = PotatoGrowUtils.GetSlotState(slot);
					var slotInfo = new PotatoSlotInfo(slot, optionalPotatoView)
					{
						StateItem = PotatoStateItemsContainer.Get(potatoState),
						UpdateTime = PotatoGrowUtils.GetSeparateSlotUpdateTime(slot),
						BadBlocked = false,
						Duration = PotatoGrowUtils.GetSlotDuration(_potatoSlotGroup)
					};
					if (slotInfo.View != null)
					{
						slotInfo.View.StateItem = slotInfo.StateItem;
					}

				    // d is the number of seconds until the next step; it is negative when the
				    // saved time has already passed, for example -120 after two minutes offline.
				    Debug.Log("[SPC] UpdateSlots : sl=" + slotInfo.Slot + "; ut=" + new System.DateTime(slotInfo.UpdateTime) + "; d=" + (slotInfo.UpdateTime - System.DateTime.UtcNow.Ticks) / System.TimeSpan.TicksPerSecond + "; ");
					_slotInfos.Add(slotInfo);
					// A saved state (other than None) with a time resumes growth, catching up the missed
					// steps without starting a new cycle; otherwise a fresh potato is seeded.
					if (slotInfo.UpdateTime > 0 && slotInfo.StateItem.State != PotatoState.None)
					{
						GrowPotatoIfNeeded(slotInfo, false);
					}
					else
					{
						SeedNewPotato(slotInfo);
					}
				}
				else
				{
					if (optionalPotatoView != null)
					{
						optionalPotatoView.SetVisible(false);
					}
				}
			}
		}

		/// <summary>
		/// Sets a slot's state directly, clears the bad-tap block and saves the result, leaving the
		/// next step time unchanged. The slot must be purchased, because First throws when no entry
		/// matches.
		/// </summary>
		public void ForceSetState(PotatoSlot slot, PotatoState state)
		{
			var info = _slotInfos.First(psi => psi.Slot == slot);
			info.StateItem = PotatoStateItemsContainer.Get(state);
			info.BadBlocked = false;
			OnPotatoInfoChanged(info);
		}

		private void GrowPotatoIfNeeded(PotatoSlotInfo slotInfo, bool newCycleAllowed)
		{
			var curTime = System.DateTime.UtcNow.Ticks;
			var stateUpdated = false;
			// Catches up every step whose time has passed. Without newCycleAllowed the loop stops
			// at any final state; with it, a final state that has next states keeps advancing,
			// which starts a new cycle.
			while (slotInfo.UpdateTime < curTime && (!slotInfo.StateItem.Final || (newCycleAllowed && slotInfo.StateItem.HasNext)))
			{
				// Each step lands Duration/9 to Duration/7 after the previous step, not after now,
				// so missed steps are replayed one by one; for example, a Duration of 9000 gives
				// steps of about 1000 to 1285 ticks.
				slotInfo.UpdateTime += MathA.Random(slotInfo.Duration / 9, slotInfo.Duration / 7);

				var nextStates = PotatoStateItemsContainer.Get(slotInfo.StateItem.NextStates);

				float infectProb = PotatoGrowUtils.GetInfectionProbability(_potatoSlotGroup);
				float rotProb = PotatoGrowUtils.GetRotProbability(_potatoSlotGroup);
				float vegetableProb = PotatoGrowUtils.GetVegetableProbability(_potatoSlotGroup);
				float mediumProb = PotatoGrowUtils.GetOkProbability(nextStates, infectProb, rotProb);

				// Weighted pick: each candidate adds its probability to p, and the first one whose
				// running total reaches rnd wins, so list order matters. With an Ok candidate
				// followed by an Infected one, mediumProb 0.9 and infectProb 0.1, an rnd of 0.95
				// passes Ok at 0.9 and picks Infected at 1.0. If the totals never reach rnd, the
				// state stays the same but the time still advances.
				var rnd = UnityEngine.Random.Range(0f, 1f);
				var p = 0f;
				foreach (var nextState in nextStates)
				{
					if (nextState.StateType == PotatoStateType.Infected)
					{
						p += infectProb;
					}
					else if (nextState.StateType == PotatoStateType.Rotten)
					{
						p += rotProb;
					}
					else if (nextState.StateType == PotatoStateType.Vegetable)
					{
						p += vegetableProb;
					}
					else
					{
						p += mediumProb;
					}
					if (rnd <= p)
					{
						slotInfo.StateItem = PotatoStateItemsContainer.Get(nextState.State);
						slotInfo.BadBlocked = false;
						break;
					}
				}

				// Sounds play only for slots with a view, once for each step whose resulting state
				// is a vegetable or a final state.
				if (slotInfo.View != null)
				{
					if (slotInfo.StateItem.StateType == PotatoStateType.Vegetable)
					{
						Context.SoundPlayer.PlaySound("sound_ripe_vegetable", 0.5f);
					}
					else if (slotInfo.StateItem.Final)
					{
						Context.SoundPlayer.PlaySound(GrowSounds.RandomItem(), 0.5f);
					}
				}
				stateUpdated = true;
			}

			// Saves once after all catch-up steps rather than after each step. A final result is
			// then collected automatically when GoldTractor is purchased or the Autocollect effect
			// is active or constant.
			if (stateUpdated)
			{
				OnPotatoInfoChanged(slotInfo);
				if (slotInfo.StateItem.Final)
				{
					if(PremPurchaseUtils.IsPurchased(PremPurchase.GoldTractor))
					{
						TryCollectPotato(slotInfo, true);
					}
					else
					{
						var state = EffectUtils.GetState(EffectType.Autocollect);
						if (state == EffectState.Active || state == EffectState.Constant)
						{
							TryCollectPotato(slotInfo, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Restarts the slot at Ok01, with the first step one random interval from now, clears any
		/// bad-tap block and saves the result. Every successful collection ends here, as does a bad
		/// final state that is collected automatically.
		/// </summary>
		private void SeedNewPotato(PotatoSlotInfo slotInfo)
		{
			long curTime = System.DateTime.UtcNow.Ticks;
			long dt = MathA.Random(slotInfo.Duration / 9, slotInfo.Duration / 7);
			
			slotInfo.UpdateTime = curTime + dt;
			slotInfo.StateItem = PotatoStateItemsContainer.Get(PotatoState.Ok01);
			slotInfo.BadBlocked = false;

			OnPotatoInfoChanged(slotInfo);
			if (slotInfo.View != null)
			{
				Context.SoundPlayer.PlaySound("sound_potato_appear", 0.5f);
			}
		}

		/// <summary>
		/// Every state change goes through here so the saved slot state and time match what is in
		/// memory, which lets UpdateSlots resume after a restart; the view is refreshed to match.
		/// </summary>
		private void OnPotatoInfoChanged(PotatoSlotInfo slotInfo)
		{
			PotatoGrowUtils.SaveSeparateSlotInfo(slotInfo.Slot, slotInfo.StateItem.State, slotInfo.UpdateTime);
			if (slotInfo.View != null)
			{
				slotInfo.View.StateItem = slotInfo.StateItem;
			}
		}

		/// <summary>
		/// Advances at most one slot per frame, cycling through the list, which spreads the work
		/// across frames.
		/// </summary>
		private void Update()
		{
			if (_slotInfos.Count > 0)
			{
				GrowPotatoIfNeeded(_slotInfos[_updateIndex], true);
				_updateIndex = (_updateIndex + 1) % _slotInfos.Count;
			}
		}

		/// <summary>
		/// Maps the tapped view back to its slot record; First throws if the view has no entry.
		/// </summary>
		private void OnPotatoHoover(ActivePotatoView potatoView)
		{
			TryCollectPotato(_slotInfos.First(info => info.View == potatoView), false);
		}

		/// <summary>
		/// Only final states can be collected; the call does nothing for any other state. auto is
		/// true for calls from the tractor, Autocollect and OnAutocollectActivated, and false for
		/// taps.
		/// </summary>
		private void TryCollectPotato(PotatoSlotInfo slotInfo, bool auto)
		{
			if (slotInfo.StateItem.Final)
			{
				if (slotInfo.StateItem.State == PotatoState.Ok071 ||
				    slotInfo.StateItem.State == PotatoState.Ok072 ||
				    slotInfo.StateItem.State == PotatoState.Ok073)
				{
					// Ok071, Ok072 and Ok073 yield 1, 2 and 3 potatoes, and the X2 effect doubles
					// that, so Ok073 under X2 gives 6.
					var potatoCount = slotInfo.StateItem.State == PotatoState.Ok073 ?
							3 :
							slotInfo.StateItem.State == PotatoState.Ok072 ?
							2 :
							1;

					var x2State = EffectUtils.GetState(EffectType.X2);
					if (x2State == EffectState.Active || x2State == EffectState.Constant)
					{
						potatoCount *= 2;
					}

					// The total is saved and task and achievement progress is reported at once;
					// only the on-screen counter waits for the flying-potato animation, and only
					// when a view exists.
					var updatedPotato = PlayerState.AppendPotatoCount(potatoCount);
					_taskController.OnManualPotatoCollected(slotInfo.Slot, potatoCount, updatedPotato);
					_achievementsController.OnPotatoCollected(_locationViewController.Location, potatoCount, slotInfo.Slot);
					if (slotInfo.View != null)
					{
						GetComponent<ProgressObjectsController>().ShowPotato(
								slotInfo.View.GetComponent<SpriteRenderer>().sprite,
								slotInfo.View.gameObject,
								_commonPotatoScene.PotatoCounterIcon.gameObject,
								go => GetComponent<CommonPotatoScene>().AddPotatoCount(potatoCount, true));
						Context.SoundPlayer.PlaySound("sound_collect_potato", 0.35f);
					}
					else
					{
						_commonPotatoScene.AddPotatoCount(potatoCount, true);
					}
					
					SeedNewPotato(slotInfo);
				}
				else if (slotInfo.StateItem.StateType == PotatoStateType.Vegetable)
				{
					// A vegetable always yields 1, or 2 under the X2 effect.
					long vegetableCount = 1;

					var x2State = EffectUtils.GetState(EffectType.X2);
					if (x2State == EffectState.Active || x2State == EffectState.Constant)
					{
						vegetableCount *= 2;
					}

					var updatedCount = PlayerState.AppendVegetableCount(vegetableCount);
					if (slotInfo.View != null)
					{
						GetComponent<ProgressObjectsController>().ShowPotato(
								slotInfo.View.GetComponent<SpriteRenderer>().sprite,
								slotInfo.View.gameObject,
								_commonPotatoScene.VegetableCounterIcon.gameObject,
								go =>
								{
									_commonPotatoScene.AddVegetablesCount(vegetableCount, true);
									// Unlike potatoes, the vegetable task progress is reported
									// only after the animation finishes.
									_taskController.OnManualVegetableCollected(slotInfo.Slot, vegetableCount, updatedCount);
								});
						Context.SoundPlayer.PlaySound("sound_collect_vegetable", 0.5f);
					}
					else
					{
						_commonPotatoScene.AddVegetablesCount(vegetableCount, true);
						_taskController.OnManualVegetableCollected(slotInfo.Slot, vegetableCount, updatedCount);
					}

					SeedNewPotato(slotInfo);
				}
				else if (!slotInfo.BadBlocked)
				{
				    if (auto)
				    {
				        // Automatic collection simply clears the bad potato and starts the slot
				        // over.
				        SeedNewPotato(slotInfo);
				    }
				    else
				    {
				        // A manual tap shows BadPressed and adds 150,000,000 to 200,000,000 ticks,
				        // which is 15 to 20 seconds, to the stored next step time.
				        slotInfo.UpdateTime += MathA.Random(150000000L, 200000000L);
				        slotInfo.StateItem = PotatoStateItemsContainer.Get(PotatoState.BadPressed);
				        slotInfo.BadBlocked = true;
				        if (slotInfo.View != null)
				        {
				            Context.SoundPlayer.PlaySound("sound_collect_bad", 0.5f);
				        }

				        OnPotatoInfoChanged(slotInfo);
				    }
				}
			}
		}

		/// <summary>
		/// Collects every slot that is already in a final state, with auto set so that bad final
		/// states are reseeded instead of blocked.
		/// </summary>
		public void OnAutocollectActivated()
		{
			foreach (var slotInfo in _slotInfos)
			{
				if (slotInfo.StateItem.Final)
				{
					TryCollectPotato(slotInfo, true);
				}
			}
		}
	}
}
