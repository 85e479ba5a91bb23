/*
 * Extends the base upgrade refresh for the forest by then starting the forest noise on the ambient
 * channel at quarter volume.
 */
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Tasks;
using Branovia.PotatoBaron.Library.Common;

namespace Branovia.PotatoBaron.Game.Locations {
    public class ForestLocationViewController : GameLocationViewController {
        public override void UpdateUpgradesState() {
            base.UpdateUpgradesState();
            Context.MusicPlayer.PlayMusic("noise_forest", MusicPlayer.Channel.Ambient, 0.25f);
        }
    }
}
