/*
 * Holds a fixed catalog that maps Purchase values to UpgradeItem objects and answers lookups
 * against it. The catalog is built once, when the static class is first used, from entries grouped
 * by location prefix (Home, Forest, Syberia, Mars). Each entry passes its own key, a Purchase
 * array that points at other entries, and, in the longer constructor form, four numeric values and
 * the PotatoSlotGroup values it is tied to. Callers can look items up by one Purchase, by a
 * sequence of Purchases, or by slot group. All three lookups read the same dictionary and hand
 * back the same shared UpgradeItem instances, and nothing in this class changes the dictionary
 * after it is built.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;

namespace Branovia.PotatoBaron.Game.Upgrades
{
    /// <summary>
    /// As a static class it has no instances, so every caller shares the one catalog below. Within
    /// a location, the Purchase arrays mostly chain each entry to the one before it. For example,
    /// HomeField1 lists HomeTractor, HomeSeedField1 lists HomeField1, and HomeField2 lists
    /// HomeSeedField1. Likewise ForestLocation leads through ForestBulldozer, ForestCutField1 and
    /// ForestPlowField1 to ForestSeedField1. The Mars entries run from MarsLocation through
    /// MarsRover and four greenhouses to MarsGround and MarsSeedPotato, and every later Mars entry
    /// lists MarsSeedPotato.
    /// </summary>
    public static class UpgradeItemsContainer
    {
        /// <summary>
        /// The collection initializer calls Add once per entry, so a repeated key throws
        /// ArgumentException while the type is initialized, and callers then see a
        /// TypeInitializationException on first use of the class. The key and the first constructor
        /// argument are written twice per entry, and nothing here checks that they match, so keep
        /// them equal when editing. The expression new Purchase[1] (and new PotatoSlotGroup[1]) is
        /// not an empty array: it creates one element holding the enum's default value. The
        /// readonly modifier only fixes the reference; the dictionary itself stays mutable.
        /// </summary>
        private static readonly Dictionary<Purchase, UpgradeItem> Units = new Dictionary<Purchase, UpgradeItem>
        {
            { Purchase.HomeTractor, new UpgradeItem(Purchase.HomeTractor, new Purchase[1]) },
            { Purchase.HomeField1, new UpgradeItem(Purchase.HomeField1, new Purchase[] { Purchase.HomeTractor }) },
            { Purchase.HomeSeedField1, new UpgradeItem(Purchase.HomeSeedField1, new Purchase[] { Purchase.HomeField1 }) },
            { Purchase.HomeField2, new UpgradeItem(Purchase.HomeField2, new Purchase[] { Purchase.HomeSeedField1 }) },
            { Purchase.HomeSeedField2, new UpgradeItem(Purchase.HomeSeedField2, new Purchase[] { Purchase.HomeField2 }) },
            { Purchase.HomeField3, new UpgradeItem(Purchase.HomeField3, new Purchase[] { Purchase.HomeSeedField2 }) },
            { Purchase.HomeSeedField3, new UpgradeItem(Purchase.HomeSeedField3, new Purchase[] { Purchase.HomeField3 }) },
            { Purchase.HomeHen, new UpgradeItem(Purchase.HomeHen, 0.1f, 0, 0, 0, new[]
            {
                Purchase.HomeSeedField1
            }, new[]
            {
                PotatoSlotGroup.HomeField1
            }) },
            { Purchase.HomeHoe, new UpgradeItem(Purchase.HomeHoe, 0, 0.1f, 0, 0,
                new Purchase[1], new PotatoSlotGroup[1]) },
            { Purchase.HomeBags1, new UpgradeItem(Purchase.HomeBags1, 0, 0, 0, 2,
                new Purchase[1], new PotatoSlotGroup[1]) },
            { Purchase.HomeBags2, new UpgradeItem(Purchase.HomeBags2, 0, 12, 0, 0, new[]
            {
                Purchase.HomeSeedField1
            }, new[]
            {
                PotatoSlotGroup.HomeField1
            }) },
            { Purchase.HomeCock, new UpgradeItem(Purchase.HomeCock, 0.1f, 0, 0, 0,
                new Purchase[1], new PotatoSlotGroup[1]) },
            { Purchase.HomeTruck, new UpgradeItem(Purchase.HomeTruck, 0, 18, 0, 0, new[]
            {
                Purchase.HomeSeedField2
            }, new[]
            {
                PotatoSlotGroup.HomeField2
            }) },
            { Purchase.HomeTable, new UpgradeItem(Purchase.HomeTable, 0, 0, 0, 400, new[]
            {
                Purchase.HomeSeedField1
            }, new[]
            {
                PotatoSlotGroup.HomeField1
            }) },
            { Purchase.HomeSecateurs, new UpgradeItem(Purchase.HomeSecateurs, 0, 0.1f, 0, 0,
                new Purchase[1], new PotatoSlotGroup[1]) },
            { Purchase.HomeRake, new UpgradeItem(Purchase.HomeRake, 0, 0, 10000000, 0,
                new Purchase[1], new PotatoSlotGroup[1]) },
            { Purchase.HomeCan, new UpgradeItem(Purchase.HomeCan, 0, 0, 10000000, 3,
                new Purchase[1], new PotatoSlotGroup[1]) },
            { Purchase.HomeMill, new UpgradeItem(Purchase.HomeMill, 0.1f, 0.1f, 0, 0, new[]
            {
                Purchase.HomeSeedField3
            }, new[]
            {
                PotatoSlotGroup.HomeField3,
                PotatoSlotGroup.HomeField2
            }) },
            { Purchase.HomeWheelbarrow, new UpgradeItem(Purchase.HomeWheelbarrow, 0, 0, 0, 4,
                new Purchase[1], new PotatoSlotGroup[1]) },
            { Purchase.HomeBoth, new UpgradeItem(Purchase.HomeBoth, 0, 0, 0, 200, new[]
            {
                Purchase.HomeSeedField2
            }, new[]
            {
                PotatoSlotGroup.HomeField2
            }) },
            { Purchase.HomeDogFood, new UpgradeItem(Purchase.HomeDogFood, 0, 0, 0, 300, new[]
            {
                Purchase.HomeSeedField2
            }, new[]
            {
                PotatoSlotGroup.HomeField3
            }) },
            { Purchase.HomeShovel, new UpgradeItem(Purchase.HomeShovel, 0.05f, 0.05f, 0, 200, new[]
            {
                Purchase.HomeSeedField1 
            }, new[]
            {
                PotatoSlotGroup.HomeField1
            }) },
            { Purchase.HomeMillBags, new UpgradeItem(Purchase.HomeMillBags, 0, 18, 0, 0, new[]
            {
                Purchase.HomeSeedField3
            }, new[]
            {
                PotatoSlotGroup.HomeField3
            }) },
            
                        
            { Purchase.ForestLocation, new UpgradeItem(Purchase.ForestLocation, new Purchase[1]) },
            { Purchase.ForestBulldozer, new UpgradeItem(Purchase.ForestBulldozer, new Purchase[]
            {
                Purchase.ForestLocation
            }) },
            { Purchase.ForestCutField1, new UpgradeItem(Purchase.ForestCutField1, new Purchase[]
            {
                Purchase.ForestBulldozer
            }) },
            { Purchase.ForestPlowField1, new UpgradeItem(Purchase.ForestPlowField1, new Purchase[]
            {
                Purchase.ForestCutField1
            }) },
            { Purchase.ForestSeedField1, new UpgradeItem(Purchase.ForestSeedField1, new Purchase[]
            {
                Purchase.ForestPlowField1
            }) },
            
            { Purchase.ForestCutField2, new UpgradeItem(Purchase.ForestCutField2, new Purchase[]
            {
                Purchase.ForestSeedField1
            }) },
            { Purchase.ForestPlowField2, new UpgradeItem(Purchase.ForestPlowField2, new Purchase[]
            {
                Purchase.ForestCutField2
            }) },
            { Purchase.ForestSeedField2, new UpgradeItem(Purchase.ForestSeedField2, new Purchase[]
            {
                Purchase.ForestPlowField2
            }) },
            
            { Purchase.ForestCutField3, new UpgradeItem(Purchase.ForestCutField3, new Purchase[]
            {
                Purchase.ForestSeedField2
            }) },
            { Purchase.ForestPlowField3, new UpgradeItem(Purchase.ForestPlowField3, new Purchase[]
            {
                Purchase.ForestCutField3
            }) },
            { Purchase.ForestSeedField3, new UpgradeItem(Purchase.ForestSeedField3, new Purchase[]
            {
                Purchase.ForestPlowField3
            }) },
            
            { Purchase.ForestPlowField4, new UpgradeItem(Purchase.ForestPlowField4, new Purchase[]
            {
                Purchase.ForestSeedField3
            }) },
            { Purchase.ForestSeedField4, new UpgradeItem(Purchase.ForestSeedField4, new Purchase[]
            {
                Purchase.ForestPlowField4
            }) },
            { Purchase.ForestShovel, new UpgradeItem(Purchase.ForestShovel, 0.1f, 0.1f, 0, 0, new[]
            {
                Purchase.ForestSeedField1
            }, new[]
            {
                PotatoSlotGroup.ForestField1
            }) },
            { Purchase.ForestScarecrow1, new UpgradeItem(Purchase.ForestScarecrow1, 0, 0, 0, 300, new[]
            {
                Purchase.ForestSeedField1
            }, new[]
            {
                PotatoSlotGroup.ForestField1,
                PotatoSlotGroup.ForestField3
            }) },
            { Purchase.ForestRespirator, new UpgradeItem(Purchase.ForestRespirator, 0, 9, 0, 0, new[]
            {
                Purchase.ForestSeedField3
            }, new[]
            {
                PotatoSlotGroup.ForestField3
            }) },
            { Purchase.ForestSprayer1, new UpgradeItem(Purchase.ForestSprayer1, 0.1f, 0, 0, 0, new[]
            {
                Purchase.ForestSeedField1
            }, new[]
            {
                PotatoSlotGroup.ForestField1
            }) },
            { Purchase.ForestBucket, new UpgradeItem(Purchase.ForestBucket, 0, 12, 0, 5, new[]
            {
                Purchase.ForestSeedField2
            }, new[]
            {
                PotatoSlotGroup.ForestField2
            }) },
            { Purchase.ForestFlag1, new UpgradeItem(Purchase.ForestFlag1, 0, 6, 0, 0, new[]
            {
                Purchase.ForestSeedField1
            }, new[]
            {
                PotatoSlotGroup.ForestField1
            }) },
            { Purchase.ForestRake1, new UpgradeItem(Purchase.ForestRake1, 0, 0, 0, 500, new[]
            {
                Purchase.ForestSeedField2
            }, new[]
            {
                PotatoSlotGroup.ForestField2
            }) },
            { Purchase.ForestRake2, new UpgradeItem(Purchase.ForestRake2, 0, 6, 0, 0, new[]
            {
                Purchase.ForestSeedField2
            }, new[]
            {
                PotatoSlotGroup.ForestField2
            }) },
            { Purchase.ForestSprayer2, new UpgradeItem(Purchase.ForestSprayer2, 0.05f, 0, 0, 0, new[]
            {
                Purchase.ForestSeedField3
            }, new[]
            {
                PotatoSlotGroup.ForestField3
            }) },
            { Purchase.ForestFlag2, new UpgradeItem(Purchase.ForestFlag2, 0, 6, 0, 0, new[]
            {
                Purchase.ForestSeedField2
            }, new[]
            {
                PotatoSlotGroup.ForestField2
            }) },
            { Purchase.ForestEagle, new UpgradeItem(Purchase.ForestEagle, 0.1f, 0, 0, 0, new[]
            {
                Purchase.ForestSeedField3
            }, new[]
            {
                PotatoSlotGroup.ForestField3
            }) },
            { Purchase.ForestScarecrow2, new UpgradeItem(Purchase.ForestScarecrow2, 0.05f, 0.05f, 0, 0, new[]
            {
                Purchase.ForestSeedField4
            }, new[]
            {
                PotatoSlotGroup.ForestField4
            }) },
            { Purchase.ForestHorse, new UpgradeItem(Purchase.ForestHorse, 0, 18, 0, 0, new[]
            {
                Purchase.ForestSeedField4
            }, new[]
            {
                PotatoSlotGroup.ForestField4
            }) },
            { Purchase.ForestDrone1, new UpgradeItem(Purchase.ForestDrone1, 0.1f, 0, 0, 0, new[]
            {
                Purchase.ForestSeedField4
            }, new[]
            {
                PotatoSlotGroup.ForestField4
            }) },
            { Purchase.ForestDrone2, new UpgradeItem(Purchase.ForestDrone2, 0.05f, 0.05f, 0, 0, new[]
            {
                Purchase.ForestSeedField1
            }, new[]
            {
                PotatoSlotGroup.ForestField1,
                PotatoSlotGroup.ForestField2,
                PotatoSlotGroup.ForestField3,
                PotatoSlotGroup.ForestField4
            }) },
            { Purchase.ForestPlow, new UpgradeItem(Purchase.ForestPlow, 0, 0, 0, 1000, new[]
            {
                Purchase.ForestSeedField3
            }, new[]
            {
                PotatoSlotGroup.ForestField3
            }) },
            
            
            { Purchase.SyberiaLocation, new UpgradeItem(Purchase.SyberiaLocation, new Purchase[1]) },
            { Purchase.SyberiaDragon, new UpgradeItem(Purchase.SyberiaDragon, new Purchase[]
            {
                Purchase.SyberiaLocation
            }) },
            { Purchase.SyberiaBonfire1, new UpgradeItem(Purchase.SyberiaBonfire1, 0, 0, 0, 0, new[]
            {
                Purchase.SyberiaDragon
            }, new[]
            {
                PotatoSlotGroup.SyberiaField1
            }) },
            { Purchase.SyberiaWarmEarth1, new UpgradeItem(Purchase.SyberiaWarmEarth1, 0, 0, 0, 0, new[]
            {
                Purchase.SyberiaBonfire1
            }, new[]
            {
                PotatoSlotGroup.SyberiaField1
            }) },
            { Purchase.SyberiaPlowField1, new UpgradeItem(Purchase.SyberiaPlowField1, new[]
            {
                Purchase.SyberiaWarmEarth1
            }) },
            { Purchase.SyberiaSeedField1, new UpgradeItem(Purchase.SyberiaSeedField1, new[]
            {
                Purchase.SyberiaPlowField1
            }) },
            { Purchase.SyberiaBonfire2, new UpgradeItem(Purchase.SyberiaBonfire2, new[]
            {
                Purchase.SyberiaSeedField3
            }) },
            { Purchase.SyberiaWarmEarth2, new UpgradeItem(Purchase.SyberiaWarmEarth2, 0, 0, 0, 0, new[]
            {
                Purchase.SyberiaBonfire2
            }, new[]
            {
                PotatoSlotGroup.SyberiaField2
            }) },
            { Purchase.SyberiaPlowField2, new UpgradeItem(Purchase.SyberiaPlowField2, new[]
            {
                Purchase.SyberiaWarmEarth2
            }) },
            { Purchase.SyberiaSeedField2, new UpgradeItem(Purchase.SyberiaSeedField2, new[]
            {
                Purchase.SyberiaPlowField2
            }) },
            { Purchase.SyberiaBonfire3, new UpgradeItem(Purchase.SyberiaBonfire3, 0, 0, 0, 0, new[]
            {
                Purchase.SyberiaSeedField1
            }, new[]
            {
                PotatoSlotGroup.SyberiaField3
            }) },
            { Purchase.SyberiaWarmEarth3, new UpgradeItem(Purchase.SyberiaWarmEarth3, 0, 0, 0, 0, new[]
            {
                Purchase.SyberiaBonfire3
            }, new[]
            {
                PotatoSlotGroup.SyberiaField3
            }) },
            { Purchase.SyberiaPlowField3, new UpgradeItem(Purchase.SyberiaPlowField3, new[]
            {
                Purchase.SyberiaWarmEarth3
            }) },
            { Purchase.SyberiaSeedField3, new UpgradeItem(Purchase.SyberiaSeedField3, new[]
            {
                Purchase.SyberiaPlowField3
            }) },
            { Purchase.SyberiaScarf, new UpgradeItem(Purchase.SyberiaScarf, 0, 0, 0, 700, new[]
            {
                Purchase.SyberiaSeedField2
            }, new[]
            {
                PotatoSlotGroup.SyberiaField2
            }) },
            { Purchase.SyberiaTorch, new UpgradeItem(Purchase.SyberiaTorch, 0, 0, 0, 800, new[]
            {
                Purchase.SyberiaSeedField1
            }, new[]
            {
                PotatoSlotGroup.SyberiaField1
            }) },
            { Purchase.SyberiaSnowman, new UpgradeItem(Purchase.SyberiaSnowman, 0, 0, 0, 1000, new[]
            {
                Purchase.SyberiaSeedField1
            }, new[]
            {
                PotatoSlotGroup.SyberiaField2,
                PotatoSlotGroup.SyberiaField1,
                PotatoSlotGroup.SyberiaField3
            }) },
            { Purchase.SyberiaLamp, new UpgradeItem(Purchase.SyberiaLamp, 0, 0, 0, 1200, new[]
            {
                Purchase.SyberiaSeedField2
            }, new[]
            {
                PotatoSlotGroup.SyberiaField2
            }) },
            { Purchase.SyberiaHeater3, new UpgradeItem(Purchase.SyberiaHeater3, 0.1f, 0.1f, 0, 0, new[]
            {
                Purchase.SyberiaSeedField2
            }, new[]
            {
                PotatoSlotGroup.SyberiaField2
            }) },
            
            
            { Purchase.MarsLocation, new UpgradeItem(Purchase.MarsLocation, new Purchase[1]) },
            { Purchase.MarsRover, new UpgradeItem(Purchase.MarsRover, new[]
            {
                Purchase.MarsLocation
            }) },
            { Purchase.MarsGreenhouse1, new UpgradeItem(Purchase.MarsGreenhouse1, new[]
            {
                Purchase.MarsRover
            }) },
            { Purchase.MarsGreenhouse2, new UpgradeItem(Purchase.MarsGreenhouse2, new[]
            {
                Purchase.MarsGreenhouse1
            }) },
            { Purchase.MarsGreenhouse3, new UpgradeItem(Purchase.MarsGreenhouse3, new[]
            {
                Purchase.MarsGreenhouse2
            }) },
            { Purchase.MarsGreenhouse4, new UpgradeItem(Purchase.MarsGreenhouse4, new[]
            {
                Purchase.MarsGreenhouse3
            }) },
            { Purchase.MarsGround, new UpgradeItem(Purchase.MarsGround, new[]
            {
                Purchase.MarsGreenhouse4
            }) },
            { Purchase.MarsSeedPotato, new UpgradeItem(Purchase.MarsSeedPotato, new[]
            {
                Purchase.MarsGround
            }) },
            { Purchase.MarsWateringCan, new UpgradeItem(Purchase.MarsWateringCan, 0, 9, 0, 0, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsHose1, new UpgradeItem(Purchase.MarsHose1, 0, 12, 0, 0, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsTube1, new UpgradeItem(Purchase.MarsTube1, 0, 0, 0, 2500, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsGas, new UpgradeItem(Purchase.MarsGas, 0, 0.1f, 0, 0, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsTube2, new UpgradeItem(Purchase.MarsTube2, 0, 0, 0, 4000, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsHose2, new UpgradeItem(Purchase.MarsHose2, 0, 15, 0, 0, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsOxygen, new UpgradeItem(Purchase.MarsOxygen, 0.1f, 0, 0, 0, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsTube3, new UpgradeItem(Purchase.MarsTube3, 0.05f, 0.05f, 0, 0, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsPourSystem, new UpgradeItem(Purchase.MarsPourSystem, 0, 18, 0, 0, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
            { Purchase.MarsSpaceSuit, new UpgradeItem(Purchase.MarsSpaceSuit, 0.05f, 0.05f, 0, 5000, new[]
            {
                Purchase.MarsSeedPotato
            }, new[]
            {
                PotatoSlotGroup.MarsField
            }) },
        };

        /// <summary>
        /// Looks up a single catalog entry by its key. Because UpgradeItem is a reference type, the
        /// caller receives the shared instance stored in the dictionary, not a copy. Any change the
        /// caller makes to that object is therefore seen by every later lookup. The other two Get
        /// overloads rely on this method or on the same dictionary.
        /// </summary>
        public static UpgradeItem Get(Purchase purchase)
        {
            // The ContainsKey guard is what lets unknown keys return null instead of surfacing a
            // KeyNotFoundException from the indexer. It costs two hash lookups for a present key:
            // one for the check and one for the read.
            if (Units.ContainsKey(purchase))
                return Units[purchase];

            // Any Purchase value without an entry ends up here, so callers must be ready for null
            // rather than an exception.
            return null;
        }

        /// <summary>
        /// Maps a sequence of Purchases to their items. The result has the same length and order as
        /// the input, because Select performs no filtering. Unknown purchases become null elements,
        /// and a purchase listed twice yields the same instance twice. For example, the input {
        /// HomeField1, HomeHoe, HomeField1 } gives a list of three elements whose first and third
        /// entries are the same object.
        /// </summary>
        public static List<UpgradeItem> Get(IEnumerable<Purchase> upgrade)
        {
            // The method group Get resolves to the Purchase overload, since Select needs a
            // function from Purchase to UpgradeItem. ToList enumerates the input once and eagerly,
            // so lazy sources are evaluated here and later changes to them are not reflected.
            // Passing a null sequence makes Select throw ArgumentNullException.
            return upgrade.Select(Get).ToList();
        }

        /// <summary>
        /// Returns every catalog item whose SlotGroups contains the given group. It does this with
        /// a full scan of all values rather than an index, so the cost grows with the catalog size.
        /// When nothing matches, it returns an empty list, never null. Among the entries built with
        /// explicit slot-group arrays, SyberiaField1 is listed by SyberiaBonfire1,
        /// SyberiaWarmEarth1, SyberiaTorch and SyberiaSnowman.
        /// </summary>
        public static List<UpgradeItem> Get(PotatoSlotGroup group)
        {
            // Results come out in the dictionary's enumeration order, which Dictionary does not
            // promise to match declaration order, so callers should not depend on position. A
            // worked case is ForestField2: among explicit arrays it matches ForestBucket,
            // ForestRake1, ForestRake2, ForestFlag2 and ForestDrone2, the last because it lists
            // all four forest fields. Items built with new PotatoSlotGroup[1] hold the enum's
            // default value, so that value, passed here, matches those items.
            return Units.Values.Where(unit => unit.SlotGroups.Contains(group)).ToList();
        }
    }
}
