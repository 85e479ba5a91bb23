/*
 * A home-location controller that also plays the home ambient track at quarter volume each time
 * upgrade state is refreshed, after the base views update.
 */
using Branovia.PotatoBaron.Library.Common;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Locations
{
    public class HomeLocationViewController : GameLocationViewController
    {
        public override void UpdateUpgradesState()
        {
            base.UpdateUpgradesState();
            Context.MusicPlayer.PlayMusic("noise_home", MusicPlayer.Channel.Ambient , 0.25f);
        }
    }
}
