using UnityEngine;

namespace Branovia.PotatoBaron.Game.Potato.View
{
    // Отображение данных о кусте картошки
    public abstract class PotatoView : MonoBehaviour
    {
        // Модель о кусте картошки
        protected PotatoStateItem PotatoStateItem;

        /// <summary>
        /// Subclasses override the setter to redraw; they must call the base setter so the stored
        /// item is updated.
        /// </summary>
        public virtual PotatoStateItem StateItem { get => PotatoStateItem;
            set => PotatoStateItem = value; }
    }
}
