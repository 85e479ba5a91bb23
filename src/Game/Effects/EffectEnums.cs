/*
 * Defines the phases, kinds and on-screen button states of timed boosts, as plain enum values with
 * no logic.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Effects
{
    public enum EffectState
    {
        Free,
        Constant,
        Active,
        Countdown
    }

    public enum EffectType
    {
        Autocollect,
        X2
    }

    public enum EffectViewState
    {
        Free,
        Pressed,
        Waiting,
        Active,
        Locked
    }
}
