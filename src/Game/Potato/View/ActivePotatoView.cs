/*
 * Base for bushes the player can touch: it holds the slot set in the inspector, lets subclasses
 * raise OnCollect through CollectPotato, and shows or hides its GameObject.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Potato.View
{
    // Куст картошки, по которому можно сделать тап
    public class ActivePotatoView : PotatoView
    {
        [SerializeField]
        private PotatoSlot _potatoSlot;

        public delegate void CollectHandler(ActivePotatoView potatoView);

        public event CollectHandler OnCollect;

        public PotatoSlot Slot => _potatoSlot;

        public virtual void SetVisible(bool visible) {
            gameObject.SetActive(visible);
        }

        protected void CollectPotato() {
            if (OnCollect != null) {
                OnCollect(this);
            }
        }
    }
}
