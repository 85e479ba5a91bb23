/*
 * Runs the automatic potato fields. On start it builds one record for each purchased, non-manual
 * slot, restoring saved growth or seeding fresh, and hides the views of unpurchased slots. Update
 * then advances one slot per frame in round-robin order. When elapsed progress passes the current
 * state's threshold, it draws random next states and saves every change through
 * OnPotatoInfoChanged. Fields are collected by clicks, by gold tractor or drone purchases, or by
 * the autocollect effect; an Ok harvest credits potatoes, notifies tasks and achievements, and
 * reseeds. Healing after a dialog and fertiliser that halves the remaining time both rewrite the
 * start time and persist it.
 */
using System;
using System.Collections.Generic;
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
using Branovia.PotatoBaron.Library.Dialogs;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Branovia.PotatoBaron.Game {
	public class GrowPotatoController : MonoBehaviour {
		[SerializeField]
		private Sprite _potatosSprite;

		/// <summary>
		/// These are looked up once in Awake; the GetComponent lookups need both components on this
		/// controller's own object.
		/// </summary>
		private GameLocationViewController _locationViewController;
		private CommonPotatoScene _commonPotatoScene;
		private TaskController _taskController;
		private AchievementsController _achievementsController;

		/// <summary>
		/// Holds the scene's PotatoFieldView instances found at Awake; a slot with no matching view
		/// still grows, with its View left null.
		/// </summary>
		private ReadOnlyCollection<PotatoFieldView> _potatoViews;

		/// <summary>
		/// Rebuilt by UpdateSlots in PotatoSlot enum order, which is the order Update cycles
		/// through.
		/// </summary>
		private readonly List<PotatoSlotInfo> _slotInfos = new List<PotatoSlotInfo>();

		/// <summary>
		/// Index of the slot the next Update processes; it wraps modulo the record count.
		/// </summary>
		private int _updateIndex;

		/// <summary>
		/// The home and forest location items decide whether the gold tractor (home groups) or the
		/// gold drone (forest groups) collects a finished slot.
		/// </summary>
		private LocationItem _homeItem;
		private LocationItem _forestItem;

		private void Awake() {
			_potatoViews = FindObjectsOfType<PotatoFieldView>().ToList().AsReadOnly();
			foreach (PotatoFieldView view in _potatoViews) {
				view.OnCollect += OnFieldClicked;
			    view.SetHealFieldCallback(HealField);
			}

			_locationViewController = GetComponent<GameLocationViewController>();
			_commonPotatoScene = GetComponent<CommonPotatoScene>();
			_taskController = FindObjectOfType<TaskController>();
			_achievementsController = FindObjectOfType<AchievementsController>();
			_homeItem = LocationItemsContainer.Get(Location.Home);
			_forestItem = LocationItemsContainer.Get(Location.Forest);
		}

	    public void HealField (PotatoFieldView view) {
	        // Without the NoAd purchase, the heal runs only from the video callback; with it, the
	        // heal is applied at once.
	        FindObjectOfType<PotatoDialogsContainer>().ShowTwoButtonsDialog("heal_field_for_video_dialog_title", "heal_field_for_video_dialog_message", delegate {
	            if (!PremPurchaseUtils.IsPurchased(PremPurchase.NoAd)) {
	                Context.AdsHelper.PlayVideo(delegate { HealPotato(view.Slot); });
	            } else {
	                HealPotato(view.Slot);
	            }
	        });
	    }

		private static readonly string[] GrowSounds = {
			"sound_grow_1",
			"sound_grow_2",
			"sound_grow_3"
		};

		private void Start() {
			UpdateSlots();
		}

		public void UpdateSlots() {
			_slotInfos.Clear();
			// Slots with no group item, or with a manual group, are left out of _slotInfos
			// entirely, so this controller never grows or collects them.
			foreach (var slot in Enum.GetValues(typeof(PotatoSlot)).Cast<PotatoSlot>()) {
				PotatoSlotGroupItem group = PotatoSlotGroupsContainer.Get(slot);
				if (group == null || group.Manual) {
					continue;
				}

				PotatoFieldView view = _potatoViews.FirstOrDefault(v => v.Slot == slot);

				if (ShopUtils.IsPurchased(slot)) {
					if (view != null) {
						view.SetVisible(true);
					}

					PotatoState state = PotatoGrowUtils.GetSlotState(slot);
					Debug.Log($"[GPC] UpdateSlots : n=; sl={slot}; st={state};");
					var slotInfo = new PotatoSlotInfo(slot, view) {
						StateItem = PotatoStateItemsContainer.Get(state),
						StartTime = PotatoGrowUtils.GetFieldSlotUpdateTime(slot),
						Duration = PotatoGrowUtils.GetSlotDuration(slot),
						Group = group.Group,
					};

					if (slotInfo.View != null) {
						slotInfo.View.StateItem = slotInfo.StateItem;
						slotInfo.View.SetupTimer(slotInfo.StartTime, slotInfo.Duration);
					}

					Debug.Log($"[GPC] UpdateSlots : sl={slotInfo.Slot}; ut={new System.DateTime(slotInfo.StartTime)}; d={slotInfo.Duration / TimeSpan.TicksPerSecond}; ");

					_slotInfos.Add(slotInfo);

					// A saved start time plus a real state means resume, so growth that elapsed
					// while away is caught up; otherwise (StartTime 0 or state None) the field
					// starts fresh now at Ok01.
					if (slotInfo.StartTime > 0 && slotInfo.StateItem.State != PotatoState.None) {
						GrowPotatoIfNeeded(slotInfo);
					} else {
						SeedNewPotatos(slotInfo, DateTime.UtcNow.Ticks);
					}
				} else if (view != null) {
					view.SetVisible(false);
				}
			}
		}

		private void GrowPotatoIfNeeded(PotatoSlotInfo slotInfo) {
			long now = DateTime.UtcNow.Ticks;
			// Progress is the elapsed fraction of Duration, clamped to 0..1; for example,
			// StartTime 0 s, Duration 100 s and now 60 s give 0.6.
			float progress = Mathf.Clamp01((float) ((double) (now - slotInfo.StartTime) / slotInfo.Duration));

			bool changed = false;

			// The threshold is rechecked against each newly drawn state, so one call can step
			// through several states after a long absence.
			while (progress >= slotInfo.StateItem.MaxFieldProgress) {
				List<PotatoStateItem> nextStates = PotatoStateItemsContainer.Get(slotInfo.StateItem.NextStates);
				float infectionProbability = PotatoGrowUtils.GetInfectionProbability(slotInfo.Group);
				float rotProbability = PotatoGrowUtils.GetRotProbability(slotInfo.Group);
				float vegetableProbability = PotatoGrowUtils.GetVegetableProbability(slotInfo.Group);
				float okProbability = PotatoGrowUtils.GetOkProbability(nextStates, infectionProbability, rotProbability);
				// Cumulative draw: with next states [Infected, Ok] and chances 0.1 and 0.9, a roll
				// of 0.05 picks Infected and 0.5 picks Ok. A roll above the whole sum leaves the
				// state unchanged, and the loop rolls again.
				float randomValue = Random.Range(0f, 1f);
				float totalProbability = 0;
				foreach (var nextState in nextStates) {
					if (nextState.StateType == PotatoStateType.Infected) {
						totalProbability += infectionProbability;
					} else if (nextState.StateType == PotatoStateType.Rotten) {
						totalProbability += rotProbability;
					} else if (nextState.StateType == PotatoStateType.Vegetable) {
						totalProbability += vegetableProbability;
					} else {
						totalProbability += okProbability;
					}

					if (randomValue <= totalProbability) {
						slotInfo.StateItem = PotatoStateItemsContainer.Get(nextState.State);
						break;
					}
				}

				// No next state can be drawn (its chance is 0 or less): the field stays as it is.
				if (totalProbability <= 0) {
					break;
				}

				// A field going wrong is reported only when the drawn heal state is where growth
				// stops (progress below its threshold), so states passed during catch-up are not
				// reported.
				if (PotatoStateItemsContainer.HealPotatoStates.Contains(slotInfo.StateItem.State) && progress < slotInfo.StateItem.MaxFieldProgress) {
					_taskController.OnFieldWentWrong(slotInfo.Slot);
				}

				changed = true;
			}

			if (changed) {
				OnPotatoInfoChanged(slotInfo);

				if (slotInfo.StateItem.Final) {
					if (slotInfo.StateItem.State == PotatoState.Ok071
						|| slotInfo.StateItem.State == PotatoState.Ok072
						|| slotInfo.StateItem.State == PotatoState.Ok073) {
						_taskController.OnRipeField(slotInfo.Slot);
					}

					EffectState autocollectState = EffectUtils.GetState(EffectType.Autocollect);
					bool autocollect = autocollectState == EffectState.Active || autocollectState == EffectState.Constant;

					bool hasTractor = PremPurchaseUtils.IsPurchased(PremPurchase.GoldTractor);
					bool hasDrone = PremPurchaseUtils.IsPurchased(PremPurchase.GoldDrone);

					if (slotInfo.StateItem.Final) {
						// Because && binds tighter than ||, the tractor counts only for home
						// groups and the drone only for forest groups. Either one collects a
						// single yield and reseeds now.
						if (hasTractor && _homeItem.PotatoSlotGroups.Contains(slotInfo.Group) ||
						    hasDrone && _forestItem.PotatoSlotGroups.Contains(slotInfo.Group)) {
							TryCollectPotato(slotInfo, 1, DateTime.UtcNow.Ticks);
						} else if (autocollect) {
							// Autocollect pays every full Duration elapsed and reseeds at the end
							// of the last completed cycle; StartTime 0, Duration 100 and now 250
							// give count 2 and a new start of 200.
							long count = (now - slotInfo.StartTime) / slotInfo.Duration;
							TryCollectPotato(slotInfo, count, slotInfo.StartTime + (slotInfo.Duration * count));
						}
					}
				}

				PlayGrowSounds(slotInfo);
			}
		}

		private void PlayGrowSounds(PotatoSlotInfo slotInfo) {
			// Slots without a view grow silently.
			if (slotInfo.View == null) {
				return;
			}

			if (slotInfo.StateItem.StateType == PotatoStateType.Vegetable) {
				Context.SoundPlayer.PlaySound("sound_ripe_vegetable", 0.5f);
			} else if (slotInfo.StateItem.State == PotatoState.Ok071
					   || slotInfo.StateItem.State == PotatoState.Ok072
					   || slotInfo.StateItem.State == PotatoState.Ok073) {
				Context.SoundPlayer.PlaySound("sound_potato_ripe", 0.5f);
			} else {
				Context.SoundPlayer.PlaySound(GrowSounds.RandomItem(), 0.5f);
			}
		}

		/// <summary>
		/// Back-dates StartTime so elapsed progress equals Ok05's threshold, then sets Ok06 so
		/// growth resumes from there; Duration 100 s with threshold 0.5 gives StartTime now minus
		/// 50 s. First throws if the slot has no record.
		/// </summary>
		public void HealPotato(PotatoSlot slot) {
			long now = DateTime.UtcNow.Ticks;
			PotatoSlotInfo slotInfo = _slotInfos.First(info => info.Slot == slot);
			slotInfo.StartTime = (long)(now - (double) slotInfo.Duration * PotatoStateItemsContainer.Get(PotatoState.Ok05).MaxFieldProgress);
			slotInfo.StateItem = PotatoStateItemsContainer.Get(PotatoState.Ok06);
			if (slotInfo.View != null) {
				slotInfo.View.SetupTimer(slotInfo.StartTime, slotInfo.Duration);
			}
			OnPotatoInfoChanged(slotInfo);
			_taskController.OnFieldHealed(slot);
		}

		/// <summary>
		/// startTime can lie in the past when autocollect reseeds at the end of a completed cycle,
		/// so the new crop is already partly grown.
		/// </summary>
		private void SeedNewPotatos(PotatoSlotInfo slotInfo, long startTime) {
			slotInfo.StartTime = startTime;
			slotInfo.StateItem = PotatoStateItemsContainer.Get(PotatoState.Ok01);
			OnPotatoInfoChanged(slotInfo);

			if (slotInfo.View != null) {
				slotInfo.View.SetupTimer(slotInfo.StartTime, slotInfo.Duration);
			}

			Context.SoundPlayer.PlaySound("sound_potato_appear", 0.5f);
		}

		/// <summary>
		/// Persists the slot's state and start time and mirrors the state onto the view, so saved
		/// data follows the in-memory record.
		/// </summary>
		private void OnPotatoInfoChanged(PotatoSlotInfo slotInfo) {
			PotatoGrowUtils.SaveFieldSlotInfo(slotInfo.Slot, slotInfo.StateItem.State, slotInfo.StartTime);

			if (slotInfo.View != null) {
				slotInfo.View.StateItem = slotInfo.StateItem;
			}
		}

		private void Update() {
			// Checking one slot per frame spreads the cost: with N slots, each is revisited every
			// N frames.
			if (_slotInfos.Count > 0) {
				GrowPotatoIfNeeded(_slotInfos[_updateIndex]);
				_updateIndex = (_updateIndex + 1) % _slotInfos.Count;
			}
		}

		private void OnFieldClicked(ActivePotatoView potatoView) {
			// A click collects one yield and reseeds from now; TryCollectPotato ignores fields
			// that are not final.
			TryCollectPotato(_slotInfos.First(info => info.View == potatoView), 1, DateTime.UtcNow.Ticks);
		}

		/// <summary>
		/// Only final states collect. Ok states pay yieldCount times the harvest count, doubled
		/// under X2, then scaled by ripeness and truncated; for example, 100 with X2 and Ok073
		/// gives 200 times about 1.1, so about 220. Other final states pay nothing and reseed from
		/// now.
		/// </summary>
		private void TryCollectPotato(PotatoSlotInfo slotInfo, long yieldCount, long seedTime) {
			if (slotInfo.StateItem.Final) {
				Debug.Log($"[GPC] TryCollectPotato : sl={slotInfo.Slot};");
				if (slotInfo.StateItem.StateType == PotatoStateType.Ok) {
					long potatoCount = yieldCount * PotatoGrowUtils.GetHarvestCount(slotInfo.Slot);
					EffectState x2State = EffectUtils.GetState(EffectType.X2);
					if (x2State == EffectState.Active || x2State == EffectState.Constant) {
						potatoCount *= 2;
					}

					if (slotInfo.StateItem.State == PotatoState.Ok071) {
						potatoCount = (long) (potatoCount * Random.Range(0.85f, 0.95f));
					} else if (slotInfo.StateItem.State == PotatoState.Ok072) {
						potatoCount = (long) (potatoCount * Random.Range(0.95f, 1.05f));
					} else if (slotInfo.StateItem.State == PotatoState.Ok073) {
						potatoCount = (long) (potatoCount * Random.Range(1.05f, 1.15f));
					}

					PlayerState.AppendPotatoCount(potatoCount);
					_taskController.OnFieldPotatoCollected(slotInfo.Slot, potatoCount);
					_achievementsController.OnPotatoCollected(_locationViewController.Location, potatoCount, slotInfo.Slot);

					if (slotInfo.View != null) {
						// PlayerState is already credited above; with a view, the scene counter is
						// raised only when the animation callback runs.
						slotInfo.View.MovePotatos(
							GetComponent<ProgressObjectsController>(),
							_commonPotatoScene,
							_ => { _commonPotatoScene.AddPotatoCount(potatoCount, true); });
					} else {
						_commonPotatoScene.AddPotatoCount(potatoCount, true);
					}

					Context.SoundPlayer.PlaySound("sound_collect_field", 0.5f);
					SeedNewPotatos(slotInfo, seedTime);
				} else {
					Context.SoundPlayer.PlaySound("sound_collect_bad", 0.5f);
					SeedNewPotatos(slotInfo, DateTime.UtcNow.Ticks);
				}
			}
		}

		public void TryApplyFertiliser(Vector3 position) {
			PotatoSlotInfo slotInfo = _slotInfos.FirstOrDefault(info => {
				if (info.View != null) {
					// The hit test uses the collider's bounding box, with z copied from its center
					// so depth cannot exclude the point. Only seeded, unfinished fields qualify.
					Bounds bounds = info.View.GetComponent<PolygonCollider2D>().bounds;
					position.z = bounds.center.z;
					return bounds.Contains(position) && info.StartTime > 0 && !info.StateItem.Final;
				}
				return false;
			});
			if (slotInfo != null) {
				FindObjectOfType<DialogsContainer>()
					.ShowTwoButtonsDialog("fertiliser_use_dialog_title", "fertiliser_use_dialog_message", delegate {
						FertiliserUtils.AddCount(-1);
						GetComponent<GameLocationViewController>().AddFertiliserCount(-1, true);
						// Halves the remaining time by moving StartTime back: with Duration 100 s,
						// started 40 s ago and 60 s left, StartTime moves back 30 s, leaving 30 s.
						slotInfo.StartTime -= (slotInfo.StartTime + slotInfo.Duration - DateTime.UtcNow.Ticks) / 2;
						if (slotInfo.View != null) {
							slotInfo.View.SetupTimer(slotInfo.StartTime, slotInfo.Duration);
						}

						PotatoGrowUtils.SaveFieldSlotInfo(slotInfo.Slot, slotInfo.StateItem.State, slotInfo.StartTime);
						// Any state threshold the shortened time now passes is applied
						// immediately.
						GrowPotatoIfNeeded(slotInfo);
						_taskController.OnFertiliserUse(slotInfo.Slot);
					});
			}
		}

		public void OnAutocollectActivated() {
			EffectState autocollectState = EffectUtils.GetState(EffectType.Autocollect);
			bool autocollect = autocollectState == EffectState.Active || autocollectState == EffectState.Constant;
			// An active autocollect makes both flags true as well, so every final slot is
			// collected, each for one yield and reseeded now.
			bool hasTractor = autocollect || PremPurchaseUtils.IsPurchased(PremPurchase.GoldTractor);
			bool hasDrone = autocollect || PremPurchaseUtils.IsPurchased(PremPurchase.GoldDrone);
			foreach (PotatoSlotInfo slotInfo in _slotInfos) {
				if (slotInfo.StateItem.Final) {
					if (autocollect || hasTractor && _homeItem.PotatoSlotGroups.Contains(slotInfo.Group) || hasDrone && _forestItem.PotatoSlotGroups.Contains(slotInfo.Group)) {
						TryCollectPotato(slotInfo, 1, DateTime.UtcNow.Ticks);
					}
				}
			}
		}

		/// <summary>
		/// In-memory record for a slot. StartTime and Duration are DateTime ticks, and a StartTime
		/// of 0 marks a slot that was never seeded.
		/// </summary>
		private class PotatoSlotInfo {
			public readonly PotatoSlot Slot;
			public PotatoStateItem StateItem;
			public PotatoSlotGroup Group;
			public long StartTime;
			public long Duration;
			public readonly PotatoFieldView View;

			public PotatoSlotInfo(PotatoSlot slot, PotatoFieldView view) {
				Slot = slot;
				View = view;
			}
		}
	}
}
