/*
 * Holds a named long value with no hash attached.
 */
namespace Branovia.PotatoBaron.Library.Data
{
    public class PrefLong
    {
        public string PrefName { get; set; }
        public long Value { get; set; }
    }
}
