/*
 * Base of a scene's main behaviour: routes the back key (Escape) to OnBackKey and can quit the
 * application.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Common
{
    public class CommonScene : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                OnBackKey();
        }

        public virtual void OnBackKey()
        {
        }

        public void Quit()
        {
            Application.Quit();
        }
    }
}
