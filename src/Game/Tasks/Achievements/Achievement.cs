/*
 * Enumerates achievements in six groups of five: home, market, forest, Siberia, Mars and across
 * all locations.
 */
namespace Branovia.PotatoBaron.Game.Tasks.Achievements
{
    public enum Achievement
    {
        None,

        HomeSeedField2,
        HomeSeedField3,
        HomeCollect10KPotato,
        HomeCollect100KPotato,
        HomeBuyUpgrade,

        MarketSold1KPotato,
        MarketSold10Vegetables,
        MarketSoldAtAllPlaces,
        MarketMake100Sells,
        MarketSoldBy4Dot95,

        ForestPurchased,
        ForestCollect10KPotato,
        ForestSeedField1,
        ForestBuyAllUpgrades,
        ForestSeedAllFields,

        SyberiaPurchased,
        SyberiaCollect10KPotato,
        SyberiaSeedField1,
        SyberiaBuyAllUpgrades,
        SyberiaSeedAllFields,

        MarsPurchased,
        MarsSeedField,
        MarsBuyAllUpgrades,
        MarsCollect100KPotato,
        MarsCollect5Times,

        /// <summary>
        /// The cross-location group takes the last values, 26 to 30; since numbering is implicit,
        /// inserting a member earlier shifts every later one.
        /// </summary>
        AllCollect100KPotato,
        AllCollect1MPotato,
        AllGet1MMoney,
        AllSeedAllFields,
        AllBuy10Upgrades
    }
}
