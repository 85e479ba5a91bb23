/*
 * Sets the Image's alpha hit-test threshold at Start, so clicks on pixels whose alpha is below it
 * are ignored. With the default 0.4, a pixel at alpha 0.3 does not register a click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
	/// <summary>
	/// Красивое плавное закругление кнопки:
	/// 1) В компоненте Image задействуйте Alpha Hit Test и Alpha Hit Test Minimum Threshold
	/// 2) Отрегулируйте Threshold в зависимоти от текстуры.
	///    На выходе получится скругление кнопки с точностью до тысячной
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class OpaqueClickButton : MonoBehaviour
	{
		[SerializeField] private float _alphaThreshold = 0.4f;
		
		private void Start()
		{
			GetComponent<Image>().alphaHitTestMinimumThreshold = _alphaThreshold;
		}
	}
}
