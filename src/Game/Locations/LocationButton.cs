/*
 * When clicked, this button asks the scene's CommonPotatoScene to switch to the location set in
 * the inspector. RequireComponent ensures Start finds a Button.
 */
using UnityEngine;
using UnityEngine.UI;
using Branovia.PotatoBaron.Game;

namespace Branovia.PotatoBaron.Game.Locations
{
    [RequireComponent(typeof(Button))]
    public class LocationButton : MonoBehaviour
    {
        [SerializeField] private Location _location;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(()=> {
                FindObjectOfType<CommonPotatoScene>().ChangeLocation(_location);
            });
        }
    }
}
