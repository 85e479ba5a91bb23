/*
 * Base for a named value stored as a SimpleSQL row with the name as primary key, so each name maps
 * to one row, with a hash string carried beside the value. Subclasses supply the default value and
 * decide what counts as default.
 */
using SimpleSQL;

namespace Branovia.PotatoBaron.Library.Data
{
    public abstract class HashedData<T>
    {
        protected HashedData(){}
        
        protected HashedData(string prefName, T value, string hash)
        {
            PrefName = prefName;
            Value = value;
            Hash = hash;
        }

        public HashedData(string name)
        {
            PrefName = name;
        }

        [PrimaryKey]
        public string PrefName { get; set; }
        public T Value { get; set; }
        public string Hash { get; set; }

        public abstract bool IsDefault();

        protected abstract T GetDefault();

        /// <summary>
        /// Example: PrefName "coins" with Value 250 gives "coins250".
        /// </summary>
        public string GetStringForHash()
        {
            return string.Empty + PrefName + Value;
        }

        public void Reset()
        {
            Value = GetDefault();
            // The hash is cleared together with the value.
            Hash = string.Empty;
        }
    }
}
