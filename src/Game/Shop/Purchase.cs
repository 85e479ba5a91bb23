/*
 * Names everything the player can buy: PremPurchase lists paid store items and bundles, while
 * Purchase lists in-game upgrades and location unlocks grouped by location, with explicit values
 * marking where the numbering jumps.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Shop
{
    /// <summary>
    /// Members are numbered 0 to 14 in listed order, so inserting one shifts every value after it.
    /// </summary>
    public enum PremPurchase
    {
        NoAd,
        GoldPass,
        Prem,
        GoldTractor,
        GoldDrone,
        Fertiliser1,
        Fertiliser2,
        Fertiliser3,
        Money1,
        Money2,
        Money3,
        Mask,
        Pack1,
        Pack2,
        Pack3
    }

    /// <summary>
    /// Покупки
    /// </summary>
    public enum Purchase
    {
        /// <summary>
        /// None is 0, the default; home items then run from 1 to 23 (HomeTractor) and Mars items
        /// from 24 to 41 (MarsSpaceSuit), all by implicit order.
        /// </summary>
        None,

        // дом
        HomeField1,
        HomeSeedField1,
        HomeHen,
        HomeHoe,
        HomeTruck,
        HomeTable,
        HomeSecateurs,

        HomeField2,
        HomeSeedField2,
        HomeRake,
        HomeCan,
        HomeShovel,
        HomeBags1,
        HomeBags2,
        HomeMill,
        HomeWheelbarrow,
        HomeMillBags,
        HomeCock,

        HomeField3,
        HomeSeedField3,
        HomeBoth,
        HomeDogFood,

        HomeTractor,

        // марс

        MarsLocation,
        MarsRover,
        MarsGreenhouse1,
        MarsGreenhouse2,
        MarsGreenhouse3,
        MarsGreenhouse4,
        MarsGround,
        MarsSeedPotato,
        MarsWateringCan,
        MarsHose1,
        MarsTube1,
        MarsGas,
        MarsTube2,
        MarsHose2,
        MarsOxygen,
        MarsTube3,
        MarsPourSystem,
        MarsSpaceSuit,

        // лес

        ForestBulldozer = 1042,
        /// <summary>
        /// Reset to 42 because the bulldozer above takes 1042, which would otherwise push this to
        /// 1043; forest items then run from 43 to 69, and Siberia from 70 to 88.
        /// </summary>
        ForestLocation  = 42,
        ForestCutField1,
        ForestPlowField1,
        ForestSeedField1,
        ForestShovel,
        ForestBucket,
        ForestScarecrow1,
        ForestRespirator,
        ForestSprayer1,
        ForestFlag1,
        ForestCutField2,
        ForestPlowField2,
        ForestSeedField2,
        ForestRake1,
        ForestRake2,
        ForestDrone1,
        ForestCutField3,
        ForestPlowField3,
        ForestSeedField3,
        ForestSprayer2,
        ForestPlow,
        ForestFlag2,
        ForestEagle,
        ForestPlowField4,
        ForestSeedField4,
        ForestHorse,
        ForestScarecrow2,
        ForestDrone2,

        // сибирь

        SyberiaLocation,
        SyberiaBonfire2,
        SyberiaWarmEarth2,
        SyberiaPlowField2,
        SyberiaSeedField2,
        SyberiaScarf,
        SyberiaBonfire1,
        SyberiaWarmEarth1,
        SyberiaPlowField1,
        SyberiaSeedField1,
        SyberiaTorch,
        SyberiaSnowman,
        SyberiaBonfire3,
        SyberiaWarmEarth3,
        SyberiaPlowField3,
        SyberiaSeedField3,
        SyberiaLamp,
        SyberiaHeater3,
        SyberiaDragon,

        /// <summary>
        /// Gold items start at 501, well above the Siberia range that ends at 88.
        /// </summary>
        GoldTracktor = 501,
        GoldDrone
    }
}
