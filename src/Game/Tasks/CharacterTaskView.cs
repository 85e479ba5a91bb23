/*
 * Adds a character portrait to a task panel: after base setup it picks the sprite by the current
 * location's enum value, read from the scene's GameLocationViewController, and sizes the image to
 * that sprite.
 */
using Branovia.PotatoBaron.Game.Locations;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game.Tasks
{
    public class CharacterTaskView : TaskView
    {
        [SerializeField]
        protected Image _characterImage;
        [Tooltip("Order by Location enum")]
        [SerializeField]
        protected Sprite[] _characterSprites;
        
        public override void Setup(TaskItem taskItem)
        {
            base.Setup(taskItem);
    
            _characterImage.sprite = _characterSprites[(int) 
                FindObjectOfType<GameLocationViewController>().Location];
            _characterImage.SetNativeSize();
        }
    }
}
