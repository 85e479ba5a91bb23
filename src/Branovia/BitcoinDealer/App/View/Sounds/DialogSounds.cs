/*
 * Plays an open sound when the Dialog on the same GameObject is shown and a close sound when it is
 * hidden, through Context's shared sound player.
 */
using UnityEngine;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.Common;

namespace Branovia.BitcoinDealer.App.View.Sounds
{
    [RequireComponent(typeof(Dialog))]
    public class DialogSounds : MonoBehaviour
    {
        private void Awake()
        {
            var d = GetComponent<Dialog>();
            d.AddShownHandler(o => Context.SoundPlayer.PlaySound("sound_dialog_open", 0.5f));
            d.AddHiddenHandler(o => Context.SoundPlayer.PlaySound("sound_dialog_close", 0.5f));
        }
    }
}
