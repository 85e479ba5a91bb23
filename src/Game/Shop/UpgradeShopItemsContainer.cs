/*
 * Holds a fixed table that maps each upgrade Purchase to its UpgradeShopItem and returns entries
 * for a single key or for a sequence of keys. The table is built once, when the class is first
 * used. Each entry is stored under the same Purchase it is constructed with. Entries run in groups
 * by name prefix: Home, then Forest, Syberia and Mars. The ForestLocation, SyberiaLocation and
 * MarsLocation entries pass string.Empty as their third argument. Lookups return the shared
 * instances held in the table, so a change a caller makes to a returned item is seen by every
 * later caller.
 */
using System.Collections.Generic;

namespace Branovia.PotatoBaron.Game.Shop
{
    public static class UpgradeShopItemsContainer
    {
        /// <summary>
        /// The collection initializer calls Add for each entry, so a repeated Purchase key throws
        /// while the type initializes, and the class cannot be used for the rest of the run.
        /// Purchase values not listed here, such as Purchase.None, make Get return null. Several
        /// entries share the same third argument, for example HomeBags1, HomeBags2 and HomeMillBags
        /// with home/bag_of_potatoes, and ForestFlag1 and ForestFlag2 with forest/015. That string
        /// therefore does not identify a single item. A new Purchase member needs its own entry
        /// here before Get can return anything for it.
        /// </summary>
        private static readonly Dictionary<Purchase, UpgradeShopItem> Items =
            new Dictionary<Purchase, UpgradeShopItem>
            {
                {
                    Purchase.HomeTractor,
                    new UpgradeShopItem("si_home_tractor_n", "si_home_tractor_d", "home/tractor", 247, 253, Purchase.HomeTractor)
                },
                {
                    Purchase.HomeField1,
                    new UpgradeShopItem("si_home_field_1_n", "si_home_field_1_d", "home/field_1_purchase", 125, 375, Purchase.HomeField1)
                },
                {
                    Purchase.HomeSeedField1,
                    new UpgradeShopItem("si_home_seed_field1_n", "si_home_seed_field1_d", "home/field_1_seed", 107, 243, Purchase.HomeSeedField1)
                },
                {
                    Purchase.HomeField2,
                    new UpgradeShopItem("si_home_field_2_n", "si_home_field_2_d", "home/field_2_purchase", 1439, 3561, Purchase.HomeField2)
                },
                {
                    Purchase.HomeSeedField2,
                    new UpgradeShopItem("si_home_seed_field_2_n", "si_home_seed_field_2_d", "home/field_2_seed", 516, 484, Purchase.HomeSeedField2)
                },
                {
                    Purchase.HomeField3,
                    new UpgradeShopItem("si_home_field_3_n", "si_home_field_3_d", "home/field_3_purchase", 2817, 5683, Purchase.HomeField3)
                },
                {
                    Purchase.HomeSeedField3,
                    new UpgradeShopItem("si_home_seed_field_3_n", "si_home_seed_field_3_d", "home/field_3_seed", 658, 842, Purchase.HomeSeedField3)
                },
                {
                    Purchase.HomeHen,
                    new UpgradeShopItem("si_home_hen_n", "si_home_hen_d", "home/chiken", 354, 646, Purchase.HomeHen)
                },
                {
                    Purchase.HomeHoe,
                    new UpgradeShopItem("si_home_hoe_n", "si_home_hoe_d", "home/hoe", 169, 131, Purchase.HomeHoe)
                },
                {
                    Purchase.HomeTruck,
                    new UpgradeShopItem("si_home_truck_n", "si_home_truck_d", "home/cart", 2232, 5768, Purchase.HomeTruck)
                },
                {
                    Purchase.HomeTable,
                    new UpgradeShopItem("si_home_table_n", "si_home_table_d", "home/table", 736, 1264, Purchase.HomeTable)
                },
                {
                    Purchase.HomeSecateurs,
                    new UpgradeShopItem("si_home_secateurs_n", "si_home_secateurs_d", "home/scissors", 583, 817, Purchase.HomeSecateurs)
                },
                {
                    Purchase.HomeRake,
                    new UpgradeShopItem("si_home_rake_n", "si_home_rake_d", "home/rake", 1100, 900, Purchase.HomeRake)
                },
                {
                    Purchase.HomeCan,
                    new UpgradeShopItem("si_home_can_n", "si_home_can_d", "home/watering_can", 393, 607, Purchase.HomeCan)
                },
                {
                    Purchase.HomeBags1,
                    new UpgradeShopItem("si_home_bags_1_n", "si_home_bags_1_d", "home/bag_of_potatoes", 281, 219, Purchase.HomeBags1)
                },
                {
                    Purchase.HomeMill,
                    new UpgradeShopItem("si_home_mill_n", "si_home_mill_d", "home/mill", 11723, 18277, Purchase.HomeMill)
                },
                {
                    Purchase.HomeWheelbarrow,
                    new UpgradeShopItem("si_home_wheelbarrow_n", "si_home_wheelbarrow_d", "home/wheelbarrow", 1347, 3653, Purchase.HomeWheelbarrow)
                },
                {
                    Purchase.HomeBags2,
                    new UpgradeShopItem("si_home_bags_2_n", "si_home_bags_2_d", "home/bag_of_potatoes", 967, 2033, Purchase.HomeBags2)
                },
                {
                    Purchase.HomeCock,
                    new UpgradeShopItem("si_home_cock_n", "si_home_cock_d", "home/cock", 225, 675, Purchase.HomeCock)
                },
                {
                    Purchase.HomeBoth,
                    new UpgradeShopItem("si_home_both_n", "si_home_both_d", "home/booth", 5865, 6135, Purchase.HomeBoth)
                },
                {
                    Purchase.HomeDogFood,
                    new UpgradeShopItem("si_home_dog_food_n", "si_home_dog_food_d", "home/dog_bowl", 3852, 11148, Purchase.HomeDogFood)
                },
                {
                    Purchase.HomeShovel,
                    new UpgradeShopItem("si_home_shovel_n", "si_home_shovel_d", "home/shovel", 2304, 1696, Purchase.HomeShovel)
                },
                {
                    Purchase.HomeMillBags,
                    new UpgradeShopItem("si_home_mill_bags_n", "si_home_mill_bags_d", "home/bag_of_potatoes", 9478, 10522, Purchase.HomeMillBags)
                },
                {
                    Purchase.ForestLocation,
                    new UpgradeShopItem("si_forest_location_n", "si_forest_location_d", string.Empty, 2569, 7431, Purchase.ForestLocation)
                },
                {
                    Purchase.ForestBulldozer,
                    new UpgradeShopItem("si_forest_bulldozer_n", "si_forest_bulldozer_d", "forest/013", 1437, 2563, Purchase.ForestBulldozer)
                },
                {
                    Purchase.ForestCutField1,
                    new UpgradeShopItem("si_forest_cut_field_1_n", "si_forest_cut_field_1_d", "forest/field_1_cut", 4619, 5381, Purchase.ForestCutField1)
                },
                {
                    Purchase.ForestPlowField1,
                    new UpgradeShopItem("si_forest_plow_field_1_n", "si_forest_plow_field_1_d", "forest/field_1_plow", 3004, 6996, Purchase.ForestPlowField1)
                },
                {
                    Purchase.ForestSeedField1,
                    new UpgradeShopItem("si_forest_seed_field_1_n", "si_forest_seed_field_1_d", "forest/field_1_seed", 1702, 3298, Purchase.ForestSeedField1)
                },
                {
                    Purchase.ForestCutField2,
                    new UpgradeShopItem("si_forest_cut_field_2_n", "si_forest_cut_field_2_d", "forest/field_2_cut", 5099, 9901, Purchase.ForestCutField2)
                },
                {
                    Purchase.ForestPlowField2,
                    new UpgradeShopItem("si_forest_plow_field_2_n", "si_forest_plow_field_2_d", "forest/field_2_plow", 8223, 8777, Purchase.ForestPlowField2)
                },
                {
                    Purchase.ForestSeedField2,
                    new UpgradeShopItem("si_forest_seed_field_2_n", "si_forest_seed_field_2_d", "forest/field_2_seed", 7178, 5822, Purchase.ForestSeedField2)
                },
                {
                    Purchase.ForestCutField3,
                    new UpgradeShopItem("si_forest_cut_field_3_n", "si_forest_cut_field_3_d", "forest/field_3_cut", 11486, 23514, Purchase.ForestCutField3)
                },
                {
                    Purchase.ForestPlowField3,
                    new UpgradeShopItem("si_forest_plow_field_3_n", "si_forest_plow_field_3_d", "forest/field_3_plow", 7837, 13163, Purchase.ForestPlowField3)
                },
                {
                    Purchase.ForestSeedField3,
                    new UpgradeShopItem("si_forest_seed_field_3_n", "si_forest_seed_field_3_d", "forest/field_3_seed", 7520, 16480, Purchase.ForestSeedField3)
                },
                {
                    Purchase.ForestPlowField4,
                    new UpgradeShopItem("si_forest_plow_field_4_n", "si_forest_plow_field_4_d", "forest/field_4_plow", 6925, 23075, Purchase.ForestPlowField4)
                },
                {
                    Purchase.ForestSeedField4,
                    new UpgradeShopItem("si_forest_seed_field_4_n", "si_forest_seed_field_4_d", "forest/field_4_seed", 9490, 15510, Purchase.ForestSeedField4)
                },
                {
                    Purchase.ForestShovel,
                    new UpgradeShopItem("si_forest_shovel_n", "si_forest_shovel_d", "forest/09", 1279, 3721, Purchase.ForestShovel)
                },
                {
                    Purchase.ForestScarecrow1,
                    new UpgradeShopItem("si_forest_scarecrow1_n", "si_forest_scarecrow1_d", "forest/03", 2063, 7937, Purchase.ForestScarecrow1)
                },
                {
                    Purchase.ForestRespirator,
                    new UpgradeShopItem("si_forest_respirator_n", "si_forest_respirator_d", "forest/016", 5383, 9617, Purchase.ForestRespirator)
                },
                {
                    Purchase.ForestSprayer1,
                    new UpgradeShopItem("si_forest_sprayer_1_n", "si_forest_sprayer_1_d", "forest/014", 7766, 7234, Purchase.ForestSprayer1)
                },
                {
                    Purchase.ForestBucket,
                    new UpgradeShopItem("si_forest_bucket_n", "si_forest_bucket_d", "forest/02", 2335, 2665, Purchase.ForestBucket)
                },
                {
                    Purchase.ForestFlag1,
                    new UpgradeShopItem("si_forest_flag_1_n", "si_forest_flag_1_d", "forest/015", 2562, 7438, Purchase.ForestFlag1)
                },
                {
                    Purchase.ForestRake1,
                    new UpgradeShopItem("si_forest_rake_1_n", "si_forest_rake_1_d", "forest/04", 3069, 11931, Purchase.ForestRake1)
                },
                {
                    Purchase.ForestRake2,
                    new UpgradeShopItem("si_forest_rake_2_n", "si_forest_rake_2_d", "forest/08", 2661, 8339, Purchase.ForestRake2)
                },
                {
                    Purchase.ForestSprayer2,
                    new UpgradeShopItem("si_forest_sprayer_2_n", "si_forest_sprayer_2_d", "forest/011", 13267, 11733, Purchase.ForestSprayer2)
                },
                {
                    Purchase.ForestPlow,
                    new UpgradeShopItem("si_forest_plow_n", "si_forest_plow_d", "forest/010", 10, 13990, Purchase.ForestPlow)
                },
                {
                    Purchase.ForestFlag2,
                    new UpgradeShopItem("si_forest_flag_2_n", "si_forest_flag_2_d", "forest/015", 4369, 4631, Purchase.ForestFlag2)
                },
                {
                    Purchase.ForestEagle,
                    new UpgradeShopItem("si_forest_eagle_n", "si_forest_eagle_d", "forest/06", 4651, 6349, Purchase.ForestEagle)
                },
                {
                    Purchase.ForestScarecrow2,
                    new UpgradeShopItem("si_forest_scarecrow_2_n", "si_forest_scarecrow_2_d", "forest/01", 18281, 24719, Purchase.ForestScarecrow2)
                },
                {
                    Purchase.ForestHorse,
                    new UpgradeShopItem("si_forest_horse_n", "si_forest_horse_d", "forest/05", 5991, 14009, Purchase.ForestHorse)
                },
                {
                    Purchase.ForestDrone1,
                    new UpgradeShopItem("si_forest_drone_1_n", "si_forest_drone_1_d", "forest/07", 14534, 10466, Purchase.ForestDrone1)
                },
                {
                    Purchase.ForestDrone2,
                    new UpgradeShopItem("si_forest_drone_2_n", "si_forest_drone_2_d", "forest/012", 27073, 22927, Purchase.ForestDrone2)
                },
                {
                    Purchase.SyberiaLocation,
                    new UpgradeShopItem("si_syberia_location_n", "si_syberia_location_d", string.Empty, 59958, 90042, Purchase.SyberiaLocation)
                },
                {
                    Purchase.SyberiaBonfire2,
                    new UpgradeShopItem("si_syberia_bonfire_1_n", "si_syberia_bonfire_1_d", "syberia/bonfire_1", 7895, 31105, Purchase.SyberiaBonfire2)
                },
                {
                    Purchase.SyberiaWarmEarth2,
                    new UpgradeShopItem("si_syberia_warm_earth_1_n", "si_syberia_warm_earth_1_d", "syberia/warm_earth_1", 12022, 35978, Purchase.SyberiaWarmEarth2)
                },
                {
                    Purchase.SyberiaPlowField2,
                    new UpgradeShopItem("si_syberia_plow_field_1_n", "si_syberia_plow_field_1_d", "syberia/field_1_plow", 10225, 20775, Purchase.SyberiaPlowField2)
                },
                {
                    Purchase.SyberiaSeedField2,
                    new UpgradeShopItem("si_syberia_seed_field_1_n", "si_syberia_seed_field_1_d", "syberia/field_1_seed", 7839, 24161, Purchase.SyberiaSeedField2)
                },
                {
                    Purchase.SyberiaBonfire1,
                    new UpgradeShopItem("si_syberia_bonfire_2_n", "si_syberia_bonfire_2_d", "syberia/bonfire_2", 18173, 16827, Purchase.SyberiaBonfire1)
                },
                {
                    Purchase.SyberiaWarmEarth1,
                    new UpgradeShopItem("si_syberia_warm_earth_2_n", "si_syberia_warm_earth_2_d", "syberia/warm_earth_2", 9302, 10698, Purchase.SyberiaWarmEarth1)
                },
                {
                    Purchase.SyberiaPlowField1,
                    new UpgradeShopItem("si_syberia_plow_field_2_n", "si_syberia_plow_field_2_d", "syberia/field_2_plow", 5662, 17338, Purchase.SyberiaPlowField1)
                },
                {
                    Purchase.SyberiaSeedField1,
                    new UpgradeShopItem("si_syberia_seed_field_2_n", "si_syberia_seed_field_2_d", "syberia/field_2_seed", 17329, 13671, Purchase.SyberiaSeedField1)
                },
                {
                    Purchase.SyberiaBonfire3,
                    new UpgradeShopItem("si_syberia_bonfire_3_n", "si_syberia_bonfire_3_d", "syberia/bonfire_3", 18503, 56497, Purchase.SyberiaBonfire3)
                },
                {
                    Purchase.SyberiaWarmEarth3,
                    new UpgradeShopItem("si_syberia_warm_earth_3_n", "si_syberia_warm_earth_3_d", "syberia/warm_earth_3", 26039, 33961, Purchase.SyberiaWarmEarth3)
                },
                {
                    Purchase.SyberiaPlowField3,
                    new UpgradeShopItem("si_syberia_plow_field_3_n", "si_syberia_plow_field_3_d", "syberia/field_3_plow", 14212, 15788, Purchase.SyberiaPlowField3)
                },
                {
                    Purchase.SyberiaSeedField3,
                    new UpgradeShopItem("si_syberia_seed_field_3_n", "si_syberia_seed_field_3_d", "syberia/field_3_seed", 24844, 25156, Purchase.SyberiaSeedField3)
                },
                {
                    Purchase.SyberiaScarf,
                    new UpgradeShopItem("si_syberia_scarf_n", "si_syberia_scarf_d", "syberia/scarf", 10578, 13422, Purchase.SyberiaScarf)
                },
                {
                    Purchase.SyberiaTorch,
                    new UpgradeShopItem("si_syberia_torch_n", "si_syberia_torch_d", "syberia/torch", 13364, 22636, Purchase.SyberiaTorch)
                },
                {
                    Purchase.SyberiaSnowman,
                    new UpgradeShopItem("si_syberia_snowman_n", "si_syberia_snowman_d", "syberia/snowman", 14678, 55322, Purchase.SyberiaSnowman)
                },
                {
                    Purchase.SyberiaLamp,
                    new UpgradeShopItem("si_syberia_lamp_n", "si_syberia_lamp_d", "syberia/lamp", 6742, 13258, Purchase.SyberiaLamp)
                },
                {
                    Purchase.SyberiaHeater3,
                    new UpgradeShopItem("si_syberia_heater_3_n", "si_syberia_heater_3_d", "syberia/heater_3", 11317, 15683, Purchase.SyberiaHeater3)
                },
                {
                    Purchase.SyberiaDragon,
                    new UpgradeShopItem("si_syberia_dragon_3_n", "si_syberia_dragon_d", "syberia/dragon", 17395, 12605, Purchase.SyberiaDragon)
                },
                {
                    Purchase.MarsLocation,
                    new UpgradeShopItem("si_mars_location_n", "si_mars_location_d", string.Empty, 81185, 238815, Purchase.MarsLocation)
                },
                {
                    Purchase.MarsRover,
                    new UpgradeShopItem("si_mars_rover_n", "si_mars_rover_d", "mars/8", 21263, 73737, Purchase.MarsRover)
                },
                {
                    Purchase.MarsGreenhouse1,
                    new UpgradeShopItem("si_mars_greenhouse_1_n", "si_mars_greenhouse_1_d", "mars/greenhouse_1", 23387, 26613, Purchase.MarsGreenhouse1)
                },
                {
                    Purchase.MarsGreenhouse2,
                    new UpgradeShopItem("si_mars_greenhouse_2_n", "si_mars_greenhouse_2_d", "mars/greenhouse_2", 20936, 19064, Purchase.MarsGreenhouse2)
                },
                {
                    Purchase.MarsGreenhouse3,
                    new UpgradeShopItem("si_mars_greenhouse_3_n", "si_mars_greenhouse_3_d", "mars/greenhouse_3", 14250, 30750, Purchase.MarsGreenhouse3)
                },
                {
                    Purchase.MarsGreenhouse4,
                    new UpgradeShopItem("si_mars_greenhouse_4_n", "si_mars_greenhouse_4_d", "mars/greenhouse_4", 16930, 38070, Purchase.MarsGreenhouse4)
                },
                {
                    Purchase.MarsGround,
                    new UpgradeShopItem("si_mars_ground_n", "si_mars_ground_d", "mars/ground", 19437, 15563, Purchase.MarsGround)
                },
                {
                    Purchase.MarsSeedPotato,
                    new UpgradeShopItem("si_mars_seed_potato_n", "si_mars_seed_potato_d", "mars/seed", 7530, 17470, Purchase.MarsSeedPotato)
                },
                {
                    Purchase.MarsWateringCan,
                    new UpgradeShopItem("si_mars_watering_can_n", "si_mars_watering_can_d", "mars/12", 19367, 15633, Purchase.MarsWateringCan)
                },
                {
                    Purchase.MarsHose1,
                    new UpgradeShopItem("si_mars_hose_1_n", "si_mars_hose_1_d", "mars/5", 26276, 43724, Purchase.MarsHose1)
                },
                {
                    Purchase.MarsTube1,
                    new UpgradeShopItem("si_mars_tube_1_n", "si_mars_tube_1_d", "mars/2", 40395, 69605, Purchase.MarsTube1)
                },
                {
                    Purchase.MarsGas,
                    new UpgradeShopItem("si_mars_gas_n", "si_mars_gas_d", "mars/3", 30060, 119940, Purchase.MarsGas)
                },
                {
                    Purchase.MarsTube2,
                    new UpgradeShopItem("si_mars_tube_2_n", "si_mars_tube_2_d", "mars/1", 88108, 91892, Purchase.MarsTube2)
                },
                {
                    Purchase.MarsHose2,
                    new UpgradeShopItem("si_mars_hose_2_n", "si_mars_hose_2_d", "mars/11", 55655, 154345, Purchase.MarsHose2)
                },
                {
                    Purchase.MarsOxygen,
                    new UpgradeShopItem("si_mars_oxygen_n", "si_mars_oxygen_d", "mars/6", 96064, 153936, Purchase.MarsOxygen)
                },
                {
                    Purchase.MarsTube3,
                    new UpgradeShopItem("si_mars_tube_3_n", "si_mars_tube_3_d", "mars/7", 131056, 218944, Purchase.MarsTube3)
                },
                {
                    Purchase.MarsPourSystem,
                    new UpgradeShopItem("si_mars_pour_system_n", "si_mars_pour_system_d", "mars/9", 102071, 397929, Purchase.MarsPourSystem)
                },
                {
                    Purchase.MarsSpaceSuit,
                    new UpgradeShopItem("si_mars_space_suit_n", "si_mars_space_suit_d", "mars/4", 265522, 734478, Purchase.MarsSpaceSuit)
                },
            };

        public static UpgradeShopItem Get(Purchase purchase)
        {
            // Checking ContainsKey first means an unlisted Purchase returns null instead of
            // throwing KeyNotFoundException, so callers must handle null. For example,
            // Get(Purchase.HomeHoe) returns the hoe entry, while Get(Purchase.None) returns null.
            return Items.ContainsKey(purchase) ? Items[purchase] : null;
        }

        /// <summary>
        /// Passes each key through the single-key Get. The result keeps the order, length and
        /// duplicates of the input, and a repeated key returns the same shared instance twice.
        /// </summary>
        public static List<UpgradeShopItem> Get(IEnumerable<Purchase> purchases)
        {
            // Each call creates a new list, so callers can reorder or trim it without affecting
            // the table. The items inside it are still the shared instances.
            var res = new List<UpgradeShopItem>();
            // The sequence is enumerated exactly once, so a lazy or one-shot enumerable works. A
            // null sequence throws before anything is added.
            foreach (var purchase in purchases)
            {
                // Unlisted keys add a null entry instead of being skipped, so res[i] always
                // matches the i-th key. For example, {HomeHoe, None} gives [hoe item, null], and
                // code that iterates the result must check each element for null.
                res.Add(Get(purchase));
            }
            // An empty input gives an empty list, never null.
            return res;
        }

    }
}
