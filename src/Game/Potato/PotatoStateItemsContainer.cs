/*
 * Defines the growth stages of a potato bush as a fixed state graph, plus the data the views need
 * to draw each stage. Each PotatoStateItem carries a category, a final flag, a sprite offset, a
 * progress ceiling and the states that may follow it. The static container builds one item per
 * state once and returns items by state. Growth can branch from Ok04 into the bug chain and from
 * Ok05 into the rot chain; both chains end in final states that lead back to Ok01. The healthy
 * chain ends after Ok06 in final states that have no successor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Potato
{
    // Список возможных статусов куста картошки
    public static class PotatoStateItemsContainer
    {
        /// <summary>
        /// Wrapped read-only, so callers can test membership but cannot add or remove states;
        /// PotatoFieldView shows its heal button only while its state is in this list.
        /// </summary>
        public static readonly ReadOnlyCollection<PotatoState> HealPotatoStates = new List<PotatoState>
        {
            PotatoState.Bug05,
            PotatoState.Bug06,
            PotatoState.Rot06
        }.AsReadOnly();

        private static readonly Dictionary<PotatoState, PotatoStateItem> Units;

        static PotatoStateItemsContainer()
        {
            // Every state passed to Get needs an entry here, because Get indexes the dictionary
            // directly. Non-final items name their successors; Ok06 has six possible successors
            // and Bug08 has two.
            Units = new Dictionary<PotatoState, PotatoStateItem>
            {
                {PotatoState.None, new PotatoStateItem(PotatoState.None, PotatoStateType.Ok, false, 0, 0, 0, PotatoState.Ok01)},

                {PotatoState.Ok01, new PotatoStateItem(PotatoState.Ok01, PotatoStateType.Ok, false, 0, 0, 0.17f, PotatoState.Ok02)},
                {PotatoState.Ok02, new PotatoStateItem(PotatoState.Ok02, PotatoStateType.Ok, false, -0.018f, 0.188f, 0.34f, PotatoState.Ok03)},
                {PotatoState.Ok03, new PotatoStateItem(PotatoState.Ok03, PotatoStateType.Ok, false, 0.006f, 0.358f, 0.51f, PotatoState.Ok04)},
                {PotatoState.Ok04, new PotatoStateItem(PotatoState.Ok04, PotatoStateType.Ok, false, 0.026f, 0.501f, 0.68f, PotatoState.Ok05, PotatoState.Bug05)},
                {PotatoState.Ok05, new PotatoStateItem(PotatoState.Ok05, PotatoStateType.Ok, false, -0.067f, 0.542f, 0.85f, PotatoState.Ok06, PotatoState.Rot06)},
                {PotatoState.Ok06, new PotatoStateItem(PotatoState.Ok06, PotatoStateType.Ok, false, -0.067f, 0.582f, 1f, PotatoState.Ok071, PotatoState.Ok072, PotatoState.Ok073,
                    PotatoState.VegetableEggplant, PotatoState.VegetablePepper, PotatoState.VegetableCabbage)},
                {PotatoState.Ok071, new PotatoStateItem(PotatoState.Ok071, PotatoStateType.Ok, true, 0.017f, 0.063f, 2f)},
                {PotatoState.Ok072, new PotatoStateItem(PotatoState.Ok072, PotatoStateType.Ok, true, 0.017f, 0.063f, 2f)},
                {PotatoState.Ok073, new PotatoStateItem(PotatoState.Ok073, PotatoStateType.Ok, true, 0.017f, 0.144f, 2f)},

                {PotatoState.Bug05, new PotatoStateItem(PotatoState.Bug05, PotatoStateType.Infected, false, 0.02f, 0.51f, 0.76f, PotatoState.Bug06)},
                {PotatoState.Bug06, new PotatoStateItem(PotatoState.Bug06, PotatoStateType.Infected, false, 0.019f, 0.509f, 0.84f, PotatoState.Bug07)},
                {PotatoState.Bug07, new PotatoStateItem(PotatoState.Bug07, PotatoStateType.Infected, false, 0.022f, 0.504f, 0.92f, PotatoState.Bug08)},
                {PotatoState.Bug08, new PotatoStateItem(PotatoState.Bug08, PotatoStateType.Infected, false, -0.023f, 0.221f, 1f, PotatoState.Bug091, PotatoState.Bug092)},
                {PotatoState.Bug091, new PotatoStateItem(PotatoState.Bug091, PotatoStateType.Infected, true, -0.009f, 0.027f, 2f, PotatoState.Ok01)},
                {PotatoState.Bug092, new PotatoStateItem(PotatoState.Bug092, PotatoStateType.Infected, true, -0.009f, 0.027f, 2f, PotatoState.Ok01)},

                {PotatoState.Rot06, new PotatoStateItem(PotatoState.Rot06, PotatoStateType.Rotten, false, -0.07f, 0.543f, 0.9f, PotatoState.Rot07)},
                {PotatoState.Rot07, new PotatoStateItem(PotatoState.Rot07, PotatoStateType.Rotten, false, 0.019f, 0.391f, 0.95f, PotatoState.Rot08)},
                {PotatoState.Rot08, new PotatoStateItem(PotatoState.Rot08, PotatoStateType.Rotten, false, -0.023f, 0.221f, 1f, PotatoState.Rot09)},
                {PotatoState.Rot09, new PotatoStateItem(PotatoState.Rot09, PotatoStateType.Rotten, true, -0.025f, 0.03f, 2f, PotatoState.Ok01)},

                {PotatoState.VegetableEggplant, new PotatoStateItem(PotatoState.VegetableEggplant, PotatoStateType.Vegetable, true, 0, 0.148f, 2f)},
                {PotatoState.VegetablePepper, new PotatoStateItem(PotatoState.VegetablePepper, PotatoStateType.Vegetable, true, 0, 0.109f, 2f)},
                {PotatoState.VegetableCabbage, new PotatoStateItem(PotatoState.VegetableCabbage, PotatoStateType.Vegetable, true, 0, 0.103f, 2f)},
                {PotatoState.VegetableApple, new PotatoStateItem(PotatoState.VegetableApple, PotatoStateType.Vegetable, true, 0, 0.103f, 2f)},

                {PotatoState.BadPressed, new PotatoStateItem(PotatoState.BadPressed, PotatoStateType.Infected, true, -0.009f, 0.027f, 2f, PotatoState.Ok01)}
            };
        }

        public static PotatoStateItem Get(PotatoState state) {
            // Throws KeyNotFoundException for a state without an entry.
            return Units[state];
        }

        public static List<PotatoStateItem> Get(IEnumerable<PotatoState> states) {
            // Keeps the input order and runs eagerly through ToList, so a missing state throws
            // here and not later.
            return states.Select(Get).ToList();
        }
    }

    // Статус куста картошки
    public class PotatoStateItem
    {
        private readonly PotatoState _state;
        private readonly PotatoStateType _stateType;
        private readonly bool _final;
        /// <summary>
        /// Offset measured from the Ok06 pose; the views multiply it by the bush's initial scale
        /// and add it to the initial position.
        /// </summary>
        private readonly Vector2 _shift;
        private readonly float _maxFieldProgress;

        /// <summary>
        /// Empty for items built without successors, which makes HasNext false.
        /// </summary>
        private readonly ReadOnlyCollection<PotatoState> _nextUnits;

        public PotatoStateItem(PotatoState state, PotatoStateType stateType, bool final, float x, float y, float maxFieldProgress, params PotatoState[] nextUnits) {
            _state = state;
            _stateType = stateType;
            _final = final;
            // Subtracts Ok06's raw coordinates, so Ok06 gets (0, 0), Ok01 with (0, 0) gets (0.067,
            // -0.582), and Ok05 with (-0.067, 0.542) gets (0, -0.04).
            _shift = new Vector2(x - -0.067f, y - 0.582f);
            _maxFieldProgress = maxFieldProgress;
            // Copies the params array into a new list before wrapping it, so later changes to a
            // caller's array do not alter the successors.
            _nextUnits = new List<PotatoState>(nextUnits).AsReadOnly();
        }

        public PotatoState State => _state;

        public PotatoStateType StateType => _stateType;

        public bool Final => _final;

        public Vector2 Shift => _shift;

        public float MaxFieldProgress => _maxFieldProgress;

        /// <summary>
        /// Typed as ICollection but backed by a ReadOnlyCollection, so calling Add or Remove on it
        /// throws NotSupportedException.
        /// </summary>
        public ICollection<PotatoState> NextStates => _nextUnits;

        public bool HasNext => _nextUnits.Count > 0;
    }
}
