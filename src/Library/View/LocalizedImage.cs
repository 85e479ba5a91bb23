/*
 * Sets the Image's sprite to the entry whose locale string equals the current locale key, resizing
 * the image to that sprite's native size. When no entry matches, the sprite is cleared.
 */
using System;
using static Branovia.PotatoBaron.Library.Common.Context;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
	[RequireComponent(typeof(Image))]
	public class LocalizedImage : MonoBehaviour
	{
		[SerializeField] private LocalizedImageData[] _imageDatas;

		private void Start()
		{
			UpdateSprite();
		}

		public void UpdateSprite()
		{
			var image = GetComponent<Image>();

			var currentLocaleKey = LocaleHelper.GetCurrentLocaleKey();
			
			var successUpdate = false;
			// The first matching entry wins, so later duplicates for the same locale are ignored.
			foreach (var localizedImageData in _imageDatas)
			{
				if (localizedImageData.LocaleString.Equals(currentLocaleKey))
				{
					image.sprite = localizedImageData.Sprite;
					image.SetNativeSize();
					successUpdate = true;
					break;
				}
			}

			if (!successUpdate)
			{
				// An empty array also lands here; the previous size is left as it was.
				image.sprite = null;
			}
		}
	}
	
	[Serializable]
	public class LocalizedImageData
	{
		[SerializeField] private string _localeString;
		[SerializeField] private Sprite _sprite;

		public string LocaleString
		{
			get { return _localeString; }
		}

		public Sprite Sprite
		{
			get { return _sprite; }
		}
	}
}
