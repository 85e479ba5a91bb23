/*
 * Keeps a long as two random parts that add up to it, so the number is never held in a single
 * field.
 */
using Branovia.PotatoBaron.Library.Utils;

namespace Branovia.PotatoBaron.Library.Data
{
    public class ObusfactedLong
    {
        public ObusfactedLong() : this(0)
        {
            
        }
        
        public ObusfactedLong(long value)
        {
            Value = value;
        }
        
        private long _value1;
        private long _value2;
        
        public long Value {
            get => _value1 + _value2;
            set
            {
                // Example: setting 100 draws _value1 through MathA.Random between 0 and
                // MathA.Ceil(90), say 37, which leaves _value2 at 63. A negative value draws from
                // the mirrored range.
                _value1 = value >= 0
                    ? MathA.Random(0, MathA.Ceil(value * 0.9))
                    : MathA.Random(MathA.Ceil(value * 0.9), 0);
                _value2 = value - _value1;
            }
        }
    }
}
