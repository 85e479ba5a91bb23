/*
 * Declares a one-method contract whose implementers define their own Reset behaviour.
 */
namespace Branovia.PotatoBaron.Library.Collections
{
    public interface IPoolable
    {
        #region Methods

        void Reset();

        #endregion
    }
}
