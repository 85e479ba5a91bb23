/*
 * Runs the task flow for the current location. ChooseTask asks TaskUtils for the current TaskItem
 * and skips tasks that are already completed. It then shows that task, or first shows a navigation
 * task that leads to the task's target location. Views are prefabs from _taskViews, indexed by
 * TaskViewType and instantiated under the TaskParent canvas. _currentTask and _currentTaskView are
 * the shared state: game events, clicks and hides are forwarded to them or checked against them.
 * Awake finds the canvas and location before Start, and Start does nothing when no TaskParent
 * exists.
 */
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Library.View;
using Branovia.PotatoBaron.Library.Dialogs;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Tasks
{
#pragma warning disable 0649
    public class TaskController : MonoBehaviour, ITaskEventHandler, TaskItem.ITaskCallback, TaskView.ICallback
    {
		/// <summary>
		/// Money added when a completed task's MainThread entry has Reward set.
		/// </summary>
		public const long Reward = 500;

		/// <summary>
		/// Index i must hold the prefab for TaskViewType value i, because ShowTask casts the enum
		/// straight to an index.
		/// </summary>
		[Tooltip("Order by TaskViewType enum")][SerializeField] private GameObject[] _taskViews;
		private Canvas _parent;

		private TaskItem _currentTask;
		private TaskView _currentTaskView;
		private Location _location;

		private void Awake()
		{
			_parent = FindObjectOfType<TaskParent>()?.GetComponent<Canvas>();
			_location = FindObjectOfType<GameLocationViewController>().Location;
		}

		private void Start()
        {
            if (_parent != null)
            {
                ChooseTask();
            }
        }

		public void SetTaskCompleted(Task task, bool completed)
		{
			TaskUtils.SetTaskCompleted(task, completed);
			// Reward is paid only on completion, and only for tasks that MainThread contains with
			// a non-null entry whose Reward flag is set; the money display then shows the new
			// total.
			if (completed && TaskItem.MainThread.ContainsKey(task) && TaskItem.MainThread[task] != null && TaskItem.MainThread[task].Reward)
			{
				long newCount = PlayerState.AppendMoneyCount(Reward);
				FindObjectOfType<CommonPotatoScene>().SetMoneyCount(newCount, true);
			}
			if (completed)
			{
				AnalyticsUtils.SendTaskCompleted(task);
			}
		}

		public void ChooseTask()
		{
			_currentTask = TaskUtils.GetCurrentTask(_location);
            if (_currentTask == null) { return; }
			// TaskChosen receives the view from before this choice, which may be the previous
			// task's view or null.
			_currentTask.TaskChosen(_currentTaskView, this);
			// A completed task is dropped and the choice repeats, so this recurses until
			// GetCurrentTask returns null or an uncompleted task.
			if (TaskUtils.IsTaskCompleted(_currentTask.Task))
			{
				_currentTask = null;
				ChooseTask();
				return;
			}
			// When a navigation task is shown, it replaces the chosen task in _currentTask.
			if (!MoveByClickIfNeeded())
			{
				ShowTaskIfNeeded();
			}
		}

		public void HideCurrentTask()
		{
			_currentTaskView.Hide();
		}

		private bool MoveByClickIfNeeded()
		{
			if (_currentTask != null && _currentTask.Visible)
			{
				Location currentLocation = FindObjectOfType<GameLocationViewController>().Location;
				Location nextLocation = _currentTask.TargetLocation;
				if (nextLocation != currentLocation)
				{
					ItemsSlider slider = FindObjectOfType<ItemsSlider>();
					// With the list expanded, a task points at the target location's button, and
					// clicking it changes location. With the list collapsed, a task first asks to
					// open the list; its click expands the list and reruns ChooseTask, which then
					// reaches the expanded branch.
					if (slider.Expanded)
					{
						string text = string.Empty;
						Task task = Task.None;
						// A location outside these cases leaves Task.None and an empty text key.
						switch (nextLocation)
						{
							case Location.Home: 
								task = Task.MoveHome;
								text = "task_move_home";
								break;
							case Location.Market:
								task = Task.MoveShop;
								text = "task_move_shop";
								break;
							case Location.Forest:
								task = Task.MoveForest;
								text = "task_move_forest";
								break;
							case Location.Syberia:
								task = Task.MoveSyberia;
								text = "task_move_syberia";
								break;
							case Location.Mars:
								task = Task.MoveMars;
								text = "task_move_mars";
								break;
						}

						TaskItem taskItem = new TaskItem(task, TaskViewType.ClickTask, currentLocation, text);
						taskItem.OnActionClicked += (TaskView view, TaskItem.ITaskCallback callback) =>
						{
							FindObjectOfType<CommonPotatoScene>().ChangeLocation(nextLocation);
						};
						ShowTask(taskItem);
						Debug.Log("[TC] MoveByClickIfNeeded : " + nextLocation);
                    }
					else
					{
						TaskItem taskItem = new TaskItem(Task.ClickLocationButton, TaskViewType.ClickTask, currentLocation, "task_open_locations_list");
						taskItem.OnActionClicked += (TaskView view, TaskItem.ITaskCallback callback) =>
						{
							FindObjectOfType<ItemsSlider>().SetExpanded(true);
							NextTask();
						};
						ShowTask(taskItem);
						Debug.Log("[TC] MoveByClickIfNeeded : expand locations");
					}

					return true;
				}
			}
			return false;
		}

		private void ShowTaskIfNeeded()
		{
			if (_currentTask != null && _currentTask.Visible)
			{
				ShowTask(_currentTask);
			}
			else
			{
				// An invisible task keeps _currentTask but clears the view reference without
				// hiding the view.
				_currentTaskView = null;
			}
		}

		public void NextTask()
		{
			ChooseTask();
		}

		public void ShowTask(Task task)
		{
			// Shows the MainThread entry for a task directly, without the completion and location
			// checks of ChooseTask.
			ShowTask(TaskItem.MainThread[task]);
		}

		private void ShowTask(TaskItem taskItem)
		{
			ShowTask(taskItem, this);
		}

		private void ShowTask(TaskItem taskItem, TaskView.ICallback callback)
		{
			// Order matters: the old view is hidden, the new one is set up and given its callback,
			// and TaskShown runs while _currentTaskView still holds the old view.
			if (_currentTaskView != null)
			{
				_currentTaskView.Hide();
			}

			_currentTask = taskItem;
			GameObject instance = Instantiate(_taskViews[(int)_currentTask.TaskViewType], _parent.GetComponent<Transform>());
			TextCharacterTaskView view = instance.GetComponent<TextCharacterTaskView>();
			view.Setup(_currentTask);
			view.Callback = callback;
			_currentTask.TaskShown(_currentTaskView, this);
			_currentTaskView = view;
		}
	
		public void OnActionClicked()
		{
			// With no current task, a click only closes a leftover view.
			if (_currentTask != null)
			{
				_currentTask.ActionClicked(_currentTaskView, this);
			}
			else if (_currentTaskView != null)
			{
				_currentTaskView.Hide();
			}
		}

		public void OnUpgradePurchased(Purchase purchase)
		{
			// This forwarder and each one below ignore the event while no task is current.
			if (_currentTask == null) { return; }
			_currentTask.UpgradePurchased(purchase, _currentTaskView, this);
		}

		public void OnLocationPurchased(Location location)
		{
			if (_currentTask == null) { return; }
			_currentTask.LocationPurchased(location, _currentTaskView, this);
		}

		public void OnManualPotatoCollected(PotatoSlot slot, long collectedCount, long currentCount)
		{
			if (_currentTask == null) { return; }
			_currentTask.ManualPotatoCollected(slot, collectedCount, currentCount, _currentTaskView, this);
		}

		public void OnManualVegetableCollected(PotatoSlot slot, long collectedCount, long currentCount)
		{
			if (_currentTask == null) { return; }
			_currentTask.ManualVegetableCollected(slot, collectedCount, currentCount, _currentTaskView, this);
		}

		public void OnFieldPotatoCollected(PotatoSlot slot, long potatoCount)
		{
			if (_currentTask == null) { return; }
			_currentTask.FieldPotatoCollected(slot, potatoCount, _currentTaskView, this);
		}

		public void OnPotatoSellDialogOpen()
		{
			if (_currentTask == null) { return; }
			_currentTask.PotatoSellDialogOpen(_currentTaskView, this);
		}

		public void OnPotatoSold(long potatoCount, float price)
		{
			if (_currentTask == null) { return; }
			_currentTask.PotatoSold(potatoCount, price, _currentTaskView, this);
		}

		public void OnVegetableSold(long vegetableCount, float price)
		{
			if (_currentTask == null) { return; }
			_currentTask.VegetableSold(vegetableCount, price, _currentTaskView, this);
		}

		public void OnFertiliserUse(PotatoSlot slot)
		{
			if (_currentTask == null) { return; }
			_currentTask.FertiliserUsed(slot, _currentTaskView, this);
		}

		public void OnRipeField(PotatoSlot slot)
		{
			if (_currentTask == null) { return; }
			_currentTask.RipeField(slot, _currentTaskView, this);
		}

		public void OnFieldWentWrong(PotatoSlot slot)
		{
			if (_currentTask == null) { return; }
			_currentTask.FieldWentWrong(slot, _currentTaskView, this);
		}

		public void OnFieldHealed(PotatoSlot slot)
		{
			if (_currentTask == null) { return; }
			_currentTask.FieldHealed(slot, _currentTaskView, this);
		}

		public void OnActionClicked(TaskView view)
		{
			OnActionClicked();
		}

		public void OnHidden(TaskView view)
		{
			// Only the current view clears the reference, so a late OnHidden from a replaced view
			// keeps the new one.
			if (_currentTaskView == view)
			{
				_currentTaskView = null;
			}
		}

		public void OnSkipClicked()
		{
			// Only the confirm action acts: it skips tasks through TaskUtils, hides and forgets
			// the view, clears the task and reports completion with Task.None; no new task is
			// chosen here.
			FindObjectOfType<PotatoDialogsContainer>().ShowTwoButtonsDialog("task_skip_dialog_title", "task_skip_dialog_message", 
				() =>
				{
					TaskUtils.SkipTasks();
					if (_currentTaskView != null)
					{
						_currentTaskView.Hide();
						_currentTaskView = null;
					}

					_currentTask = null;
					AnalyticsUtils.SendTaskCompleted(Task.None);
				}, null);
		}

		/// <summary>
		/// Returns the serialized array itself, so changes made by callers affect later ShowTask
		/// calls.
		/// </summary>
		public GameObject[] TaskViews { get { return _taskViews; } }
	}
}
