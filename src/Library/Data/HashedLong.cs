/*
 * Long-valued hashed entry whose default is 0; an instance built from a name alone starts at 0
 * with an empty hash.
 */
namespace Branovia.PotatoBaron.Library.Data
{
    public class HashedLong : HashedData<long>
    {
        public HashedLong(string name, long value, string hash) : base(name, value, hash){}
        
        public HashedLong(string name):this(name, 0, string.Empty){}

        public HashedLong(){}

        public override bool IsDefault()
        {
            return Value == 0;
        }

        protected override long GetDefault()
        {
            return 0;
        }
    }
}
