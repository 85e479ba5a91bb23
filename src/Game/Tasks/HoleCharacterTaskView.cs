/*
 * Places highlight holes over every active TaskAnchor that belongs to the shown task, then moves
 * and mirrors the task panel so it clears the first hole. Setup finds the matching anchors and
 * gives each one a hole image with matching size and sprite. It positions each hole through
 * GetHolePosition, once right away and once after the frame ends, and then calls FixTextOverlap.
 * FixTextOverlap reads the first hole's world rect from GetHoleRect and uses the task item's
 * FixPosition, ForceMirror and DoubledShift flags to place the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

namespace Branovia.PotatoBaron.Game.Tasks
{
#pragma warning disable 0649
    public class HoleCharacterTaskView : TextCharacterTaskView
    {
		private const float UpShift = 0.0f;
		private const float BotShift = -2.0f;

        [SerializeField] protected Image _holeImage;
        [SerializeField] protected RectTransform _viewParent;


		public override void Setup(TaskItem taskItem)
		{
			base.Setup(taskItem);

			TaskAnchor[] anchors = null;
			try
			{
				// Anchors are matched by Task alone, so every active anchor for this task gets a
				// hole; with no match the loop does nothing and _holeImage keeps its prefab
				// placement.
				anchors = FindObjectsOfType<TaskAnchor>().Where(a => a.Task == taskItem.Task).ToArray();
			}
			catch (Exception e)
			{
				// Logs the failing task next to the message before rethrowing, so Setup stops
				// without placing any hole.
				Debug.LogError(e.Message + " | " + taskItem.Task);
				throw e;
			}

			for (int i = 0; i < anchors.Length; i++)
			{
				TaskAnchor anchor = anchors[i];
				RectTransform anchorTransform = anchor.GetComponent<RectTransform>();

				// The first anchor reuses the serialized hole and each further anchor gets a clone
				// under the same parent, so GetHoleRect only ever measures the first hole.
				Image hole = i == 0 ? _holeImage : Instantiate(_holeImage, _holeImage.transform.parent);
				
				if (anchorTransform != null)
				{
					Vector2 size = anchorTransform.sizeDelta;
					hole.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, size.y);
					if (anchor.GetComponent<Image>() != null)
					{
						hole.sprite = anchor.GetComponent<Image>().sprite;
						// The hole takes 1.2 times the anchor's scale, e.g. anchor scale 1 gives
						// hole scale 1.2.
						hole.GetComponent<RectTransform>().localScale = anchorTransform.localScale * 1.2f;
					}

					SetupHolePosition(hole.GetComponent<RectTransform>(), anchor.GetComponent<RectTransform>());
					// Positioning runs again after the current frame ends, so an anchor that moves
					// during this frame is still matched.
					StartCoroutine(SetupHolePositionDelayed(hole.GetComponent<RectTransform>(), anchor.GetComponent<RectTransform>()));
				}
				else
				{
					// An anchor without a RectTransform is treated as a world sprite: the hole
					// copies its sprite at native size and takes the anchor's world position
					// directly, with no pivot correction.
					SpriteRenderer renderer = anchor.GetComponent<SpriteRenderer>();
					if (renderer != null)
					{
						hole.sprite = renderer.sprite;
						hole.SetNativeSize();
						hole.GetComponent<RectTransform>().localScale = renderer.transform.localScale * 1.2f;
					}
					hole.transform.position = anchor.transform.position;
				}

			}
			FixTextOverlap();
		}

		private IEnumerator SetupHolePositionDelayed(RectTransform holeTransform, RectTransform anchorTransform)
		{
			yield return new WaitForEndOfFrame();
			SetupHolePosition(holeTransform, anchorTransform);
		}

		private void SetupHolePosition(RectTransform holeTransform, RectTransform anchorTransform)
		{
			holeTransform.position = GetHolePosition(holeTransform, anchorTransform);
		}

		/// <summary>
		/// Offsets the anchor position by its size times the pivot difference. Example: anchor at
		/// (10,20), size (100,50), pivot (0.5,0.5), hole pivot (0,1) gives x = 10 + 100*(-0.5) =
		/// -40 and y = 20 + 50*0.5 = 45.
		/// </summary>
		protected Vector2 GetHolePosition(RectTransform holeTransform, RectTransform anchorTransform)
		{
			return new Vector2(anchorTransform.position.x + anchorTransform.sizeDelta.x * ((holeTransform.pivot.x - anchorTransform.pivot.x)), anchorTransform.position.y + anchorTransform.sizeDelta.y * ((holeTransform.pivot.y - anchorTransform.pivot.y)));
		}

		/// <summary>
		/// Builds a rect centred on the first hole's world position from its scaled size, e.g. size
		/// (100,40), scale 1.2 and position (0,0) give x -60, y -24, width 120, height 48.
		/// </summary>
		protected virtual Rect GetHoleRect()
		{
			RectTransform trans = _holeImage.GetComponent<RectTransform>();
			float holeWith = trans.sizeDelta.x * trans.localScale.x;
			float holeHeight = trans.sizeDelta.y * trans.localScale.y;
			return new Rect(trans.position.x - holeWith / 2, trans.position.y - holeHeight / 2, holeWith, holeHeight);
		}

        private void FixTextOverlap()
        {
            Rect holeRect = GetHoleRect();

			// A left edge below -0.1, or ForceMirror, gives -1, which flips the panel horizontally
			// further down.
			int xScale = (holeRect.x < -0.1f || _taskItem.ForceMirror) ? -1 : 1;

			if (_taskItem.FixPosition)
			{
				// Example: currentY 0, hole yMin -1 and panel height 2 give a target of -2, which
				// stays -2 inside [-2, 0]; for MoveMars the lower limit becomes -5.
				float currentY = _viewParent.transform.position.y;
				// Clamped between currentY plus BotShift (doubled 2.5 times for MoveMars or
				// DoubledShift, so -5 instead of -2) and currentY, so the panel only moves down,
				// and only by a limited amount.
				float newY = Mathf.Clamp(holeRect.yMin - _viewParent.GetComponent<RectTransform>().sizeDelta.y / 2, currentY + BotShift * (
					_taskItem.Task == Task.MoveMars || _taskItem.DoubledShift ? 2.5f : 1f), currentY);
				_viewParent.transform.position = new Vector3(_viewParent.transform.position.x, newY, _viewParent.transform.position.z);
			}

			if (_taskItem.FixPosition || _taskItem.ForceMirror)
			{
				// Multiplies the panel and text x scale by xScale and negates the button's world
				// x, which mirrors the button about x = 0; with xScale 1 all three stay unchanged.
				_viewParent.transform.localScale = new Vector3(_viewParent.transform.localScale.x * xScale, _viewParent.transform.localScale.y, _viewParent.transform.localScale.z);
				_text.transform.localScale = new Vector3(_text.transform.localScale.x * xScale, _text.transform.localScale.y, _text.transform.localScale.z);
				_actionButton.transform.position = new Vector3(_actionButton.transform.position.x * xScale, _actionButton.transform.position.y, _actionButton.transform.position.z);
			}
		}
    }
}
