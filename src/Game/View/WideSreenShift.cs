/*
 * Raises the element once on Awake by how much ScreenHalfHeight exceeds 6.4; a smaller value moves
 * it down.
 */
using UnityEngine;
using Branovia.PotatoBaron.Library.Utils;

namespace Branovia.PotatoBaron.Game.View
{
    public class WideSreenShift : MonoBehaviour
    {
        private void Awake()
        {
            var t = GetComponent<RectTransform>();
            t.position = new Vector3(t.position.x, t.position.y + (ViewUtils.ScreenHalfHeight - 6.4f), t.position.z);
        }
    }
}
