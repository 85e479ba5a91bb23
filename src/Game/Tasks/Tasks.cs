/*
 * Tracks story-task progress per location and supplies the task UI pieces. Completion flags are
 * stored as longs through DataHelper under a fixed prefix plus the task's name, and GetCurrentTask
 * reads them to pick the first unfinished task in a location's thread. TaskView passes its button
 * clicks to an ICallback, and TextCharacterTaskView fills its text from a TaskItem, adding a
 * reward line for rewarded tasks. TaskPathDialog is a two-choice dialog set up with chained
 * setters; each button runs its handler and then hides the dialog.
 */
using System;
using System.Linq;
using Branovia.PotatoBaron.Game.Locations;
using static Branovia.PotatoBaron.Library.Common.Context;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Branovia.PotatoBaron.Game.Tasks
{
    [RequireComponent(typeof(Canvas))]
    public class TaskParent : MonoBehaviour
    {
    }

}

namespace Branovia.PotatoBaron.Game.Tasks
{
    public class TaskPathDialog : Dialog
    {
        [SerializeField]
        private LocalizedText _txtTitle;
        [SerializeField]
        private LocalizedText _txtMessage;

        [SerializeField]
        private LocalizedText _pathOneText;
        [SerializeField]
        private Button _pathOneButton;

        [SerializeField]
        private LocalizedText _pathTwoText;
        [SerializeField]
        private Button _pathTwoButton;

        /// <summary>
        /// Both handlers are read only when a button is clicked, so they can be set at any point
        /// before that.
        /// </summary>
        PathClickHandler _pathOneClicked;
        PathClickHandler _pathTwoClicked;

        protected override void Start()
        {
            base.Start();

            // The handler runs before Hide, so it still sees the dialog in its visible state.
            _pathOneButton.onClick.AddListener(() =>
            {
                _pathOneClicked(this);
                Hide();
            });

            _pathTwoButton.onClick.AddListener(() =>
            {
                _pathTwoClicked(this);
                Hide();
            });
        }

        /// <summary>
        /// Every setter returns this, so a caller can configure the whole dialog in one chained
        /// expression.
        /// </summary>
        public TaskPathDialog SetTitle(string textKey)
        {
            _txtTitle.SetText(textKey);
            return this;
        }

        public TaskPathDialog SetMessage(string textKey)
        {
            _txtMessage.SetText(textKey);
            return this;
        }

        public TaskPathDialog SetPathOneText(string textKey)
        {
            _pathOneText.SetText(textKey);
            return this;
        }

        public TaskPathDialog SetPathTwoText(string textKey)
        {
            _pathTwoText.SetText(textKey);
            return this;
        }

        public TaskPathDialog SetPathOneListener(PathClickHandler handler)
        {
            _pathOneClicked = handler;
            return this;
        }

        public TaskPathDialog SetPathTwoListener(PathClickHandler handler)
        {
            _pathTwoClicked = handler;
            return this;
        }

        public delegate void PathClickHandler(Dialog dialog);
    }
}

namespace Branovia.PotatoBaron.Game.Tasks
{
    public static class TaskUtils
    {
        public const string DepositTaskValuePref = "TaskController_task_completed_";
        private const string TaskCompletePrefPrefix = "TaskController_task_completed_";
        
        /// <summary>
        /// Task.None always counts as completed, whatever is stored. Any other task is completed
        /// only when its stored value is greater than zero, so a key that was never written counts
        /// as unfinished.
        /// </summary>
        public static bool IsTaskCompleted(Task task)
        {
            return task == Task.None || DataHelper.GetLong(TaskCompletePrefPrefix + task) > 0;
        }
        
        public static void SetTaskCompleted(Task task, bool completed)
        {
            // The stored value is 1 for completed and 0 otherwise, which matches the "> 0" test in
            // IsTaskCompleted.
            DataHelper.SetLong(TaskCompletePrefPrefix + task, completed? 1 : 0);
        }

        public static TaskItem GetCurrentTask(Location location)
        {
            TaskItem[] tasks;
            // Home and Market share the main thread. Sorting by Task puts the thread in enum
            // order, and a null entry is sorted as Task.None.
            switch (location)
            {
                case Location.Home:
                case Location.Market:
                    tasks = TaskItem.MainThread.Values.OrderBy(t => t?.Task ?? Task.None).ToArray();
                    break;
                case Location.Forest:
                    tasks = TaskItem.ForestThread.Values.OrderBy(t => t?.Task ?? Task.None).ToArray();
                    break;
                case Location.Syberia:
                    tasks = TaskItem.SyberiaThread.Values.OrderBy(t => t?.Task ?? Task.None).ToArray();
                    break;
                case Location.Mars:
                    tasks = TaskItem.MarsThread.Values.OrderBy(t => t?.Task ?? Task.None).ToArray();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(location), location, null);
            }

            // The scan starts at index 1, so the first task in sorted order is never returned as
            // the current task while an unfinished one remains. For example, with sorted tasks [A,
            // B, C] where B is done and C is not, the result is C. If B and C are both done, it
            // falls back to tasks[0], which is A.
            for (int i = 1; i < tasks.Length; i++)
            {
                var task = tasks[i];
                if (!IsTaskCompleted(task.Task))
                {
                    return tasks[i];
                }
            }

            return tasks[0];
        }

        /// <summary>
        /// Only main-thread tasks are marked done; the Forest, Syberia and Mars threads keep their
        /// stored state.
        /// </summary>
        public static void SkipTasks()
        {
            foreach (var task in TaskItem.MainThread.Keys)
            {
                SetTaskCompleted(task, true);
            }
        }
    }

    public class TaskView: MonoBehaviour
    {
        public interface ICallback
        {
            void OnActionClicked(TaskView view);
            void OnHidden(TaskView view);
            void OnSkipClicked();
        }
        
        [SerializeField] protected Button _actionButton;
        [SerializeField] protected Button _skipButton;
        
        protected TaskItem _taskItem;
        private ICallback _callback;
        
        /// <summary>
        /// Callback must be set before either button is clicked, because the listeners read
        /// _callback at click time.
        /// </summary>
        public ICallback Callback
        {
            get => _callback;
            set => _callback = value;
        }
        
        protected virtual void Start()
        {
            _actionButton.onClick.AddListener(() => _callback.OnActionClicked(this));
            _skipButton.onClick.AddListener(() => _callback.OnSkipClicked());
        }

        public void Hide()
        {
            // The callback is told before deactivation; the view's GameObject is then destroyed.
            _callback.OnHidden(this);
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        
        public virtual void Setup(TaskItem taskItem)
        {
            _taskItem = taskItem;
        }
        
        public void SetSkipVisible(bool visible)
        {
            _skipButton.gameObject.SetActive(visible);
        }
    }
}

namespace Branovia.PotatoBaron.Game.Tasks
{
    public class TextCharacterTaskView: CharacterTaskView
    {
        [SerializeField] protected LocalizedText _text;
        
        public override void Setup(TaskItem taskItem)
        {
            base.Setup(taskItem);

            // Rewarded tasks get a reward line joined to the task text with a space. The reward
            // amount passed to the format is TaskController.Reward.
            if (taskItem.Reward)
            {
                _text.SetMultiText(" ",
                    Tuple.Create(taskItem.TextKey, taskItem.FormatData),
                    Tuple.Create("TaskController_reward_format", new object[] { TaskController.Reward }));
            }
            else
            {
                _text.SetText(taskItem.TextKey);
            }
        }
    }
}
