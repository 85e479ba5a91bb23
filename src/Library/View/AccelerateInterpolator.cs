/*
 * A curve that starts slowly and speeds up: the square of the progress.
 */
namespace Branovia.PotatoBaron.Library.View
{
	public class AccelerateInterpolator : IInterpolator
	{
		public float Apply(float a)
		{
			return a * a;
		}
	}
}
