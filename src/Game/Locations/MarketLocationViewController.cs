/*
 * Market view that runs the base upgrade refresh, then starts the market noise on the ambient
 * channel, passing 0.25.
 */
using static Branovia.PotatoBaron.Library.Common.Context;

namespace Branovia.PotatoBaron.Game.Locations
{
	public class MarketLocationViewController : GameLocationViewController
	{
		public override void UpdateUpgradesState()
		{
			base.UpdateUpgradesState();
			MusicPlayer.PlayMusic("noise_market",
				Library.Common.MusicPlayer.Channel.Ambient, 0.25f);
		}
	}
}
