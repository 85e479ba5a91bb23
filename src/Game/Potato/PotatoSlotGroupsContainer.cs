/*
 * Holds a fixed table that assigns potato slots to slot groups and gives each group a record built
 * from a flag, two long numbers and a string. The static constructor fills the table once, before
 * the class is first used. Callers then look a record up by group, find it by slot by scanning
 * each group's slot list, or take all records at once. The HomeManual group gathers 29 manual
 * slots, while each of the other eleven groups holds a single field slot.
 */
using System.Collections.Generic;
using System.Linq;

namespace Branovia.PotatoBaron.Game.Potato
{
    // Контейнер для групп слотов
    public static class PotatoSlotGroupsContainer
    {
        /// <summary>
        /// Keyed by group, and each record also gets its group as its first constructor argument,
        /// so the key and that argument should match when an entry is added.
        /// </summary>
        private static readonly Dictionary<PotatoSlotGroup, PotatoSlotGroupItem> items;

        static PotatoSlotGroupsContainer()
        {
            // A duplicate key in this initializer throws inside the static constructor, and every
            // later use of the class then fails with a TypeInitializationException.
            items = new Dictionary<PotatoSlotGroup, PotatoSlotGroupItem>
            {
                {PotatoSlotGroup.HomeManual, new PotatoSlotGroupItem(PotatoSlotGroup.HomeManual, true, 1L, "f_home_manual", 100000000L,
                    PotatoSlot.HomeManual011, PotatoSlot.HomeManual012, PotatoSlot.HomeManual013, PotatoSlot.HomeManual014, PotatoSlot.HomeManual015,
                    PotatoSlot.HomeManual016, PotatoSlot.HomeManual021, PotatoSlot.HomeManual022, PotatoSlot.HomeManual023,
                    PotatoSlot.HomeManual024, PotatoSlot.HomeManual025, PotatoSlot.HomeManual026, PotatoSlot.HomeManual031,
                    PotatoSlot.HomeManual032, PotatoSlot.HomeManual033, PotatoSlot.HomeManual034, PotatoSlot.HomeManual035,
                    PotatoSlot.HomeManual036, PotatoSlot.HomeManual041, PotatoSlot.HomeManual042, PotatoSlot.HomeManual043,
                    PotatoSlot.HomeManual044, PotatoSlot.HomeManual045, PotatoSlot.HomeManual051, PotatoSlot.HomeManual052,
                    PotatoSlot.HomeManual053, PotatoSlot.HomeManual054, PotatoSlot.HomeManual055, PotatoSlot.HomeManual027)},


                {PotatoSlotGroup.HomeField1, new PotatoSlotGroupItem(PotatoSlotGroup.HomeField1, false, 900L, "f_home_1", 72000000000L, PotatoSlot.HomeField01)},
                {PotatoSlotGroup.HomeField2, new PotatoSlotGroupItem(PotatoSlotGroup.HomeField2, false, 1000L, "f_home_2", 66000000000L,  PotatoSlot.HomeField02)},
                {PotatoSlotGroup.HomeField3, new PotatoSlotGroupItem(PotatoSlotGroup.HomeField3, false, 1250L, "f_home_3", 60000000000L,  PotatoSlot.HomeField03)},
                {PotatoSlotGroup.ForestField1, new PotatoSlotGroupItem(PotatoSlotGroup.ForestField1, false, 950L, "f_forest_1", 66000000000L, PotatoSlot.ForestField1)},
                {PotatoSlotGroup.ForestField2, new PotatoSlotGroupItem(PotatoSlotGroup.ForestField2, false, 1125L, "f_forest_2", 60000000000L, PotatoSlot.ForestField2)},
                {PotatoSlotGroup.ForestField3, new PotatoSlotGroupItem(PotatoSlotGroup.ForestField3, false, 1175L, "f_forest_3", 54000000000L, PotatoSlot.ForestField3)},
                {PotatoSlotGroup.ForestField4, new PotatoSlotGroupItem(PotatoSlotGroup.ForestField4, false, 1375L, "f_forest_4", 48000000000L, PotatoSlot.ForestField4)},
                {PotatoSlotGroup.SyberiaField1, new PotatoSlotGroupItem(PotatoSlotGroup.SyberiaField1, false, 1700L, "f_syberia_1", 72000000000L, PotatoSlot.SyberiaField1)},
                {PotatoSlotGroup.SyberiaField2, new PotatoSlotGroupItem(PotatoSlotGroup.SyberiaField2, false, 2250L, "f_syberia_2", 63000000000L, PotatoSlot.SyberiaField2)},
                {PotatoSlotGroup.SyberiaField3, new PotatoSlotGroupItem(PotatoSlotGroup.SyberiaField3, false, 2875L, "f_syberia_3", 54000000000L, PotatoSlot.SyberiaField3)},
                {PotatoSlotGroup.MarsField, new PotatoSlotGroupItem(PotatoSlotGroup.MarsField, false, 1125L, "f_mars", 90000000000L, PotatoSlot.MarsField)},
            };
        }

        public static List<PotatoSlotGroupItem> GetItems() {
            // Builds a new list on each call, so callers can change it without touching the table;
            // the order is the dictionary's enumeration order.
            return items.Values.ToList();
        }

        public static PotatoSlotGroupItem Get(PotatoSlotGroup slotGroup) {
            // Throws KeyNotFoundException for a group that has no entry above.
            return items[slotGroup];
        }

        public static PotatoSlotGroupItem Get(PotatoSlot slot) {
            // Scans the groups in turn and returns the first whose slot list contains the slot;
            // for example HomeManual027 yields the HomeManual record and ForestField3 yields the
            // ForestField3 record.
            foreach (var slotGroupItem in items.Values) {
                if (slotGroupItem.Slots.Contains(slot)) {
                    return slotGroupItem;
                }
            }
            // Reached only for a slot listed in no group, so callers must handle null.
            return null;
        }
    }
}
