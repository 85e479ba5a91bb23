namespace Branovia.PotatoBaron.Library.Data
{
    public class HashedString : HashedData<string>
    {
        public HashedString(string name, string value, string hash) : base(name, value, hash){}
        
        public HashedString(string name):this(name, string.Empty, string.Empty){}

        public HashedString(){}

        /// <summary>
        /// A null Value does not count as default, because only an exact empty string is equal
        /// here.
        /// </summary>
        public override bool IsDefault()
        {
            return string.Empty.Equals(Value);
        }
        
        protected override string GetDefault()
        {
            return string.Empty;
        }
    }
}
