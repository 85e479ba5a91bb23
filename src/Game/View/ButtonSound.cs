/*
 * Plays the click sound through Context's sound player each time the Button on the same GameObject
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Branovia.PotatoBaron.Library.Common;

namespace Branovia.PotatoBaron.Game.View
{
    [RequireComponent(typeof(Button))]
    public class ButtonSound : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() => Context.SoundPlayer.PlaySound("sound_click", 0.5f));
        }
    }
}
