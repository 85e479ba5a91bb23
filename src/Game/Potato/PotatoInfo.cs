/*
 * Describes potato crops with enums only: a crop's broad type, its detailed growth, infection, rot
 * or vegetable stage, the field groups, and every single slot with its number.
 */
namespace Branovia.PotatoBaron.Game.Potato
{
    public enum PotatoStateType
    {
        Ok,
        Infected,
        Rotten,
        Vegetable
    }

    public enum PotatoState
    {
        None,
        Ok01,
        Ok02,
        Ok03,
        Ok04,
        Ok05,
        Ok06,
        Ok071,
        Ok072,
        Ok073,

        Bug05,
        Bug06,
        Bug07,
        Bug08,
        Bug091,
        Bug092,

        Rot06,
        Rot07,
        Rot08,
        Rot09,

        VegetableEggplant,
        VegetablePepper,
        VegetableCabbage,
        VegetableApple,

        BadPressed
    }

    /// <summary>
    /// The values follow the listed order, so SyberiaField2 is 9 and SyberiaField1 is 10.
    /// </summary>
    public enum PotatoSlotGroup
    {
        HomeManual,
        HomeField1,
        HomeField2,
        HomeField3,
        MarsField,
        ForestField1,
        ForestField2,
        ForestField3,
        ForestField4,
        SyberiaField2,
        SyberiaField1,
        SyberiaField3
    }

    public enum PotatoSlot
    {
        None,

        HomeManual011,
        HomeManual012,
        HomeManual013,
        HomeManual014,
        HomeManual015,
        HomeManual016,

        HomeManual021,
        HomeManual022,
        HomeManual023,
        HomeManual024,
        HomeManual025,
        HomeManual026,
        /// <summary>
        /// Set to 29 so it lands right after HomeManual055 (28); the next member restarts the count
        /// at 13, so no two slots share a value.
        /// </summary>
        HomeManual027 = 29,

        HomeManual031 = 13,
        HomeManual032,
        HomeManual033,
        HomeManual034,
        HomeManual035,
        HomeManual036,

        HomeManual041,
        HomeManual042,
        HomeManual043,
        HomeManual044,
        HomeManual045,

        HomeManual051,
        HomeManual052,
        HomeManual053,
        HomeManual054,
        HomeManual055,

        /// <summary>
        /// Field slots use the hundreds digit for their location: home 1xx, Mars 2xx, forest 3xx,
        /// Siberia 4xx.
        /// </summary>
        HomeField01 = 101,
        HomeField02,
        HomeField03,

        MarsField = 201,

        ForestField1 = 301,
        ForestField2,
        ForestField3,
        ForestField4,

        /// <summary>
        /// Siberia values are explicit, so SyberiaField2 (401) comes before SyberiaField1 (402) in
        /// numeric order.
        /// </summary>
        SyberiaField1 = 402,
        SyberiaField2 = 401,
        SyberiaField3 = 403,
    }
}
