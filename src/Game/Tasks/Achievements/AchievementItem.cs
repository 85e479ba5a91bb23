/*
 * Static table of achievement rewards: each AchievementItem bundles an achievement with its
 * localization message key and two reward amounts, and AchievementItemsContainer maps each of 30
 * achievements to its item. The table is built when the container type is first used, and Get is
 * the only way to read it, throwing when an achievement has no entry instead of returning a
 * default value.
 */
using System.Collections.Generic;

namespace Branovia.PotatoBaron.Game.Tasks.Achievements
{
    /// <summary>
    /// Unchangeable after construction, since every field is readonly and only getters are exposed.
    /// As a struct it also has a default value, with a null message key, zero bonuses and the
    /// default Achievement.
    /// </summary>
    public struct AchievementItem
    {
        private readonly Achievement _achievement;
        private readonly string _messageKey;
        /// <summary>
        /// In the table the vegetable bonus ranges from 1 to 10 and the fertiliser bonus from 0 to
        /// 1000.
        /// </summary>
        private readonly long _vegetableBonus;
        private readonly long _fertiliserBonus;

        /// <summary>
        /// The order is achievement, message key, vegetable bonus, fertiliser bonus; the table rows
        /// pass the two amounts as bare numbers, so swapping the last two parameters would silently
        /// exchange the rewards.
        /// </summary>
        public AchievementItem(
            Achievement achievement, 
            string messageKey,
            long vegetableBonus, 
            long fertiliserBonus)
        {
            _achievement = achievement;
            _vegetableBonus = vegetableBonus;
            _fertiliserBonus = fertiliserBonus;
            _messageKey = messageKey;
        }

        public Achievement Achievement => _achievement;

        public string MessageKey => _messageKey;

        public long VegetableBonus => _vegetableBonus;

        public long FertiliserBonus => _fertiliserBonus;
    }

    public static class AchievementItemsContainer
    {
        /// <summary>
        /// The collection initializer calls Add for each row, so a repeated key throws
        /// ArgumentException during type initialization, surfacing as TypeInitializationException
        /// on first use. Each row's key must match the Achievement stored in its item. Rows come in
        /// six groups of five (Home, Market, Forest, Syberia, Mars, All); only AllSeedAllFields
        /// gives a vegetable bonus above 1, namely 10, and only HomeBuyUpgrade and
        /// MarketSoldAtAllPlaces give no fertiliser.
        /// </summary>
        private static readonly Dictionary<Achievement, AchievementItem> Items = new Dictionary<Achievement, AchievementItem>
        {
            {Achievement.HomeSeedField2, new AchievementItem(Achievement.HomeSeedField2, "achievement_home_seed_field_2", 1, 5)},
            {Achievement.HomeSeedField3, new AchievementItem(Achievement.HomeSeedField3, "achievement_home_seed_field_3", 1, 5)},
            {Achievement.HomeCollect10KPotato, new AchievementItem(Achievement.HomeCollect10KPotato, "achievement_home_collect_10k_potato", 1, 10)},
            {Achievement.HomeCollect100KPotato, new AchievementItem(Achievement.HomeCollect100KPotato, "achievement_home_collect_100k_potato", 1, 10)},
            {Achievement.HomeBuyUpgrade, new AchievementItem(Achievement.HomeBuyUpgrade, "achievement_home_buy_upgrade", 1, 0)},

            {Achievement.MarketSold1KPotato, new AchievementItem(Achievement.MarketSold1KPotato, "achievement_market_sold_1k_potato", 1, 2)},
            {Achievement.MarketSold10Vegetables, new AchievementItem(Achievement.MarketSold10Vegetables, "achievement_market_sold_10_vegetables", 1, 10)},
            {Achievement.MarketSoldAtAllPlaces, new AchievementItem(Achievement.MarketSoldAtAllPlaces, "achievement_market_sold_at_all_places", 1, 0)},
            {Achievement.MarketMake100Sells, new AchievementItem(Achievement.MarketMake100Sells, "achievement_market_make_100_sells", 1, 10)},
            {Achievement.MarketSoldBy4Dot95, new AchievementItem(Achievement.MarketSoldBy4Dot95, "achievement_market_sold_by_4dot95", 1, 10)},
            
            {Achievement.ForestPurchased, new AchievementItem(Achievement.ForestPurchased, "achievement_forest_purchased", 1, 5)},
            {Achievement.ForestCollect10KPotato, new AchievementItem(Achievement.ForestCollect10KPotato, "achievement_forest_collect_10k_potato", 1, 10)},
            {Achievement.ForestSeedField1, new AchievementItem(Achievement.ForestSeedField1, "achievement_forest_seed_field_1", 1, 10)},
            {Achievement.ForestBuyAllUpgrades, new AchievementItem(Achievement.ForestBuyAllUpgrades, "achievement_forest_buy_all_upgrades", 1, 50)},
            {Achievement.ForestSeedAllFields, new AchievementItem(Achievement.ForestSeedAllFields, "achievement_forest_seed_all_fields", 1, 10)},
            
            {Achievement.SyberiaPurchased, new AchievementItem(Achievement.SyberiaPurchased, "achievement_syberia_purchased", 1, 10)},
            {Achievement.SyberiaCollect10KPotato, new AchievementItem(Achievement.SyberiaCollect10KPotato, "achievement_syberia_collect_10k_potato", 1, 10)},
            {Achievement.SyberiaSeedField1, new AchievementItem(Achievement.SyberiaSeedField1, "achievement_syberia_seed_field_1", 1, 10)},
            {Achievement.SyberiaBuyAllUpgrades, new AchievementItem(Achievement.SyberiaBuyAllUpgrades, "achievement_syberia_buy_all_upgrades", 1, 50)},
            {Achievement.SyberiaSeedAllFields, new AchievementItem(Achievement.SyberiaSeedAllFields, "achievement_siberia_seed_all_fields", 1, 100)},
            
            {Achievement.MarsPurchased, new AchievementItem(Achievement.MarsPurchased, "achievement_mars_purchased", 1, 10)},
            {Achievement.MarsSeedField, new AchievementItem(Achievement.MarsSeedField, "achievement_mars_seed_field", 1, 100)},
            {Achievement.MarsBuyAllUpgrades, new AchievementItem(Achievement.MarsBuyAllUpgrades, "achievement_mars_buy_all_upgrades", 1, 50)},
            {Achievement.MarsCollect100KPotato, new AchievementItem(Achievement.MarsCollect100KPotato, "achievement_mars_collect_100k_potato", 1, 100)},
            {Achievement.MarsCollect5Times, new AchievementItem(Achievement.MarsCollect5Times, "achievement_mars_collect5_times", 1, 10)},
            
            {Achievement.AllCollect100KPotato, new AchievementItem(Achievement.AllCollect100KPotato, "achievement_all_collect_100k_potato", 1, 10)},
            {Achievement.AllCollect1MPotato, new AchievementItem(Achievement.AllCollect1MPotato, "achievement_all_collect_1m_potato", 1, 100)},
            {Achievement.AllGet1MMoney, new AchievementItem(Achievement.AllGet1MMoney, "achievement_all_get_1m_money", 1, 100)},
            {Achievement.AllSeedAllFields, new AchievementItem(Achievement.AllSeedAllFields, "achievement_all_seed_all_fields", 10, 1000)},
            {Achievement.AllBuy10Upgrades, new AchievementItem(Achievement.AllBuy10Upgrades, "achievement_all_buy_10_upgrades", 1, 50)},
        };

        /// <summary>
        /// Looks up with ContainsKey and then the indexer, two hash lookups on a hit. Because the
        /// value is a struct, the caller gets its own copy. An achievement missing from the table
        /// throws KeyNotFoundException whose message includes the achievement's string form.
        /// </summary>
        public static AchievementItem Get(Achievement achievement)
        {
            if (Items.ContainsKey(achievement))
            {
                return Items[achievement];
            }
            
            throw new KeyNotFoundException("No item found for '" + achievement + "'");
        }
    }
}
