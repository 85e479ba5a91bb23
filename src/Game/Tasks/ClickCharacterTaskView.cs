/*
 * Places a task panel's action button over the hole for the TaskAnchor whose task matches the
 * panel's task. The button is positioned at once and again at the end of the frame, gets the
 * hole's scaled size, and is mirrored when it sits right of world x = 0. The hole rectangle
 * override keeps the hole at least a minimum size around its centre.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Tasks
{
    public class ClickCharacterTaskView : HoleCharacterTaskView
    {
        private const float MinHoleWidth = 3f;
        private const float MinHoleHeight = 2.4f;

        public override void Setup(TaskItem taskItem)
        {
            base.Setup(taskItem);

            TaskAnchor[] anchors = FindObjectsOfType<TaskAnchor>();
            // First throws InvalidOperationException when no anchor in the scene has this task.
            TaskAnchor anchor = anchors.First(a => a.Task == taskItem.Task);
            SetupButtonPosition(_actionButton.GetComponent<RectTransform>(), anchor.GetComponent<RectTransform>());
            // Repeats the placement after the frame ends, using the same transforms.
            StartCoroutine(SetupButtonPositionDelayed(_actionButton.GetComponent<RectTransform>(), anchor.GetComponent<RectTransform>()));
                
            Vector2 holeSize = _holeImage.GetComponent<RectTransform>().sizeDelta;
            Vector3 holeScale = _holeImage.GetComponent<RectTransform>().localScale;
            // The button takes the hole's size times its scale; for example 100×50 at scale 0.5
            // gives 50×25.
            _actionButton.GetComponent<RectTransform>().sizeDelta = new Vector2(holeSize.x * holeScale.x, holeSize.y * holeScale.y);
            // A button right of world x = 0 is flipped horizontally by negating its x scale.
            if (_actionButton.transform.position.x > 0)
            {
                _actionButton.transform.localScale = new Vector3(_actionButton.transform.localScale.x * -1, _actionButton.transform.localScale.y, _actionButton.transform.localScale.z); 
            }
        }

        private IEnumerator SetupButtonPositionDelayed(RectTransform buttonTransform, RectTransform anchorTransform)
        {
            yield return new WaitForEndOfFrame();
            SetupButtonPosition(buttonTransform, anchorTransform);
        }

        protected void SetupButtonPosition(RectTransform buttonTransform, RectTransform anchorTransform)
        {
            if (anchorTransform.GetComponent<RectTransform>() != null)
                _actionButton.transform.position = GetHolePosition(_actionButton.GetComponent<RectTransform>(), anchorTransform.GetComponent<RectTransform>());
            else
                _actionButton.transform.position = anchorTransform.transform.position;
        }

        /// <summary>
        /// Builds the rectangle from the hole's world position as its centre and sizeDelta times
        /// localScale as its size; for example centre (1, 1) and size 2×2 give a corner at (0, 0).
        /// </summary>
        protected override Rect GetHoleRect()
        {
            RectTransform rectTransform = _holeImage.GetComponent<RectTransform>();
            float width = rectTransform.sizeDelta.x * rectTransform.transform.localScale.x;
            float height = rectTransform.sizeDelta.y * rectTransform.transform.localScale.y;
            var result = new Rect(rectTransform.transform.position.x - width / 2,
                rectTransform.transform.position.y - height / 2, width, height);
            // Widens a too-small hole to the minimum around its centre; for example width 2 moves
            // the hole left by 0.5.
            if (result.width < MinHoleWidth)
            {
                result.position = new Vector2(result.position.x - (MinHoleWidth - result.width) / 2, result.position.y);
                result.width = MinHoleWidth;
            }
            // Same for height; for example height 2 moves the hole down by 0.2 and sets it to 2.4.
            if (result.height < MinHoleHeight)
            {
                result.position = new Vector2(result.position.x, result.position.y - (MinHoleHeight - result.height) / 2);
                result.height = MinHoleHeight;
            }
            
            Debug.Log("[CTV] GetHoleRect : " + result);
            return result;
        }
    }
}
