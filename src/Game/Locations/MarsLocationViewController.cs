/*
 * Mars view that runs the base upgrade refresh first, then starts the Mars noise on the ambient
 * channel, passing 0.25.
 */
using static Branovia.PotatoBaron.Library.Common.Context;

namespace Branovia.PotatoBaron.Game.Locations
{
	public class MarsLocationViewController : GameLocationViewController
	{
		public override void UpdateUpgradesState()
		{
			base.UpdateUpgradesState();
			MusicPlayer.PlayMusic("noise_mars",
				Library.Common.MusicPlayer.Channel.Ambient, 0.25f);
		}
	}
}
