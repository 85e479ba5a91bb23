/*
 * Computes the view width from ScreenHalfHeight and the aspect ratio, then moves the element left
 * by half its excess over 9.6; 11.6 gives 1.
 */
using UnityEngine;
using Branovia.PotatoBaron.Library.Utils;

namespace Branovia.PotatoBaron.Game.View
{
    public class WideScreenLeftShift : MonoBehaviour
    {
        private void Start()
        {
            var t = GetComponent<RectTransform>();
            t.position = new Vector3(t.position.x - (ViewUtils.ScreenHalfHeight * 2 * Screen.width / Screen.height - 9.6f) / 2, t.position.y, t.position.z);
        }
    }
}
