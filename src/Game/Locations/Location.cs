/*
 * None is last, so it equals 5 and default(Location) is Home.
 */
namespace Branovia.PotatoBaron.Game.Locations
{
    public enum Location
    {
        Home,
        Market,
        Forest,
        Syberia,
        Mars,
        None
    }
}
