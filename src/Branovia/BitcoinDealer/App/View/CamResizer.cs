/*
 * Sets the attached camera's orthographic size to half the screen height in world units, once in
 * Awake.
 */
using Branovia.PotatoBaron.Library.Utils;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.View
{
    public class CamResizer : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Camera>().orthographicSize = ViewUtils.ScreenHalfHeight;
        }
    }
}
