/*
 * Shows the checked or unchecked sprite on this object's Image whenever the toggle's state is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
	[RequireComponent(typeof(Image))]
	[RequireComponent(typeof(Button))]
	public class SpriteSwapToggleButton : ToggleButton
	{
		[SerializeField] private Sprite _checkedSprite;
		[SerializeField] private Sprite _uncheckedSprite;

		protected override void UpdateState()
		{
			var image = GetComponent<Image>();
			
			image.sprite = IsChecked ? _checkedSprite : _uncheckedSprite;
		}
	}
}
