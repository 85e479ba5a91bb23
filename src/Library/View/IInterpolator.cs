/*
 * A single-method interface lets animation code swap curves.
 */
namespace Branovia.PotatoBaron.Library.View
{
    /// <summary>
    /// Интерфейс интерполяторов анимации. Значение входного аргумента лежит в диапазоне [0..1]
    /// Значение возвращается. Возвращаемое значение обычно тоже лежит в этом диапазоне, но это необязательно.
    /// </summary>
    public interface IInterpolator
    {
        /// <summary>
        /// A linear curve would return a unchanged: 0.25 in, 0.25 out.
        /// </summary>
        float Apply(float a);
    }
}
