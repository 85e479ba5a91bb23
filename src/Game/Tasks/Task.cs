/*
 * Declares the tutorial and navigation tasks, the ways a task can be shown, and the event contract
 * through which gameplay reports clicks, collecting, selling, purchases and field changes. Task
 * values are set so steps stay in numeric order, and the handler carries slots, purchases and
 * locations taken from the other game enums.
 */
using Branovia.PotatoBaron.Game.Locations;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Tasks
{
    /// <summary>
    /// None is 0, and the navigation tasks take the implicit values 1 to 6 (ClickLocationButton to
    /// MoveMars), below the tutorial block that starts at 100.
    /// </summary>
    public enum Task
    {
        None,

        ClickLocationButton,
        MoveHome,
        MoveShop,
        MoveForest,
        MoveSyberia,
        MoveMars,

        /// <summary>
        /// Tutorial steps have explicit values spaced ten apart, with +1 for a follow-up step such
        /// as 140 and 141, so a step can be inserted between two others without renumbering them.
        /// </summary>
        Task_00_Greeting   = 100,

        Task_01_MenuButtons       = 110,
        Task_01_01_MenuClick      = 120,
        Task_01_05_MenuInfo       = 130,

        Task_02_MainFieldCollect50          = 140,
        Task_02_MainFieldCollect50Completed = 141,

        Task_03_VegetableCollect              = 150,
        Task_03_01_VegetableCollectCompleted  = 160,

        Task_04_AdditionalFieldsInfo          = 170,

        Task_05_TractorClick                  = 180,
        Task_05_01_TractorPrice               = 190,

        Task_07_MarketInfo                    = 240,
        Task_08_MarketPrices                  = 250,

        Task_09_01_BeforeSellPotato           = 260,
        Task_09_02_SellPotatoDialogOpened     = 270,
        Task_09_03_PotatoSold                 = 280,

        Task_10_OpenSellVegetable             = 290,
        Task_10_01_VegetableInfo              = 291,

        Task_11_DigPath                       = 300,
        Task_11_01_DigPathEarnMoney           = 301,
        Task_11_VegetablePath                 = 310,

        Task_12_TraktorBuyOpen                = 320,
        Task_12_01_TraktorBuyClick            = 330,

        Task_13_OpenFieldUpgrades             = 340,
        Task_13_01_FieldUpgradesInfo          = 350,

        Task_13_02_OpenUpgrades               = 360,
        Task_13_03_UpgradesInfo               = 370,
        Task_13_04_CloseUpgrades              = 380,

        Task_15_ForestInfo                    = 400,
        Task_15_01_ForestInfo                 = 410,

        Task_16_SyberiaInfo                   = 420,
        Task_16_01_SyberiaInfo                = 430,

        Task_17_MarsInfo                      = 440,
        Task_17_01_MarsInfo                   = 450,

        Task_18_01_HomeLocationInfo           = 470,
        Task_18_02_EarnMoneyForField          = 480,
        Task_18_03_OpenFieldUpgrades          = 490,
        Task_18_04_FieldInfo                  = 500,

        Task_19_NeedMoneyForField             = 510,
        Task_19_01_EarnMoneyForSeedField      = 520,
        Task_19_02_OpenFieldUpgrades          = 530,
        Task_19_03_SeedFieldInfo              = 540,

        Task_21_EffectAuto                    = 570,
        Task_21_01_EffectX2                   = 580,

        Task_22_FertiliserGift                = 590,
        Task_22_01_FertiliserUse              = 600,
        Task_22_02_FertiliserUsed             = 610,

        Task_23_WaitForRipeField              = 620,
        Task_23_FieldRipeInfo                 = 630,

        Task_24_Final                         = 640,

        /// <summary>
        /// The bad-field steps form their own block from 1000 to 1040, apart from the main run that
        /// ends at Task_24_Final (640).
        /// </summary>
        Task_25_WaitBadField                  = 1000,
        Task_25_01_BadFieldGo                 = 1010,
        Task_25_02_BadFieldInfo               = 1020,
        Task_25_03_WaitForBadFieldHealed      = 1030,
        Task_25_04_BadFieldHealed             = 1040
    }

    /// <summary>
    /// None is 0, the value that an unset field of this type holds.
    /// </summary>
    public enum TaskViewType
    {
        None,
        TextTask,
        ClickTask,
        HoleTask,
        CleanClickTask
    }

    /// <summary>
    /// Each of the thirteen methods stands for one game event, and an implementer must define all
    /// of them, even the ones it leaves empty.
    /// </summary>
    public interface ITaskEventHandler
    {
        void OnActionClicked();

        void OnUpgradePurchased(Purchase purchase);

        void OnLocationPurchased(Location location);

        /// <summary>
        /// Counts are long, so totals beyond the int range pass through without overflow.
        /// </summary>
        void OnManualPotatoCollected(PotatoSlot slot, long collectedCount, long currentCount);

        void OnManualVegetableCollected(PotatoSlot slot, long collectedCount, long currentCount);

        void OnFieldPotatoCollected(PotatoSlot slot, long potatoCount);

        void OnPotatoSellDialogOpen();

        void OnPotatoSold(long potatoCount, float price);

        void OnVegetableSold(long vegetableCount, float price);

        void OnFertiliserUse(PotatoSlot slot);

        void OnRipeField(PotatoSlot slot);

        /// <summary>
        /// The argument is a PotatoSlot, so implementers compare it with slot values such as
        /// HomeField01 (101), not with PotatoSlotGroup members.
        /// </summary>
        void OnFieldWentWrong(PotatoSlot slot);

        void OnFieldHealed(PotatoSlot slot);
    }
}
