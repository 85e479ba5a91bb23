/*
 * Fixed market prices: potatoes range from 3 to 5, and vegetables cost 500.
 */
namespace Branovia.PotatoBaron.Game.Locations.Market
{
	public static class MarketUtils
	{
		public static float GetMinPotatoPrice()
		{
			return 3f;
		}

		public static float GetMaxPotatoPrice()
		{
			return 5f;
		}

		public static long GetVegetablePrice()
		{
			return 500;
		}
	}
}
