/*
 * Screen measures for a layout made for a 9.6 by 12.8 world-unit view: the full width always fits,
 * and a taller screen shows more height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.Utils
{
    public static class ViewUtils
    {
        /// <summary>
        /// Half the screen's height in world units, at least 6.4; a 1080x1920 screen gives 8.53.
        /// </summary>
        public static float ScreenHalfHeight => Math.Max(6.4f, 4.8f * Screen.height / Screen.width);

        /// <summary>
        /// The width of the text laid out on one line, without wrapping.
        /// </summary>
        public static float GetOneLineTextWidth(Text text)
        {
            return text.preferredWidth;
        }
    }
}
