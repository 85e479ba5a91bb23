/*
 * Autocollect effect button. After the base class stores the use time and refreshes the state, it
 * tells the grow and manual-slot controllers to start collecting if the effect is now active or
 * constant.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Effects
{
    public class AutocollectView : VideoEffectView
    {
        protected override void OnVideoShown()
        {
            base.OnVideoShown();

            Debug.Log("[AutocollectView] OnVideoShown : ");
            if (State == EffectState.Active || State == EffectState.Constant)
            {
                FindObjectOfType<GrowPotatoController>().OnAutocollectActivated();
                FindObjectOfType<ManualSlotGroupController>().OnAutocollectActivated();
            }
        }
    }
}
