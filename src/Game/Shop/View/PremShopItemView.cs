/*
 * Shows one premium shop item and passes buy clicks to a handler. The item's sprites, localized
 * title and description, and formatted price are shown. SetShopItem fills these widgets and
 * chooses whether the buy or the purchased button is visible. SetBuyHandler supplies the callback
 * that the buy button's listener, registered in Start, calls with the current item.
 */
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game.Shop.View
{
    public class PremShopItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _image = null;
        [SerializeField]
        private LocalizedText _titleText = null;
        [SerializeField]
        private LocalizedText _descriptionText = null;
        [SerializeField]
        private Text _priceText = null;
        [SerializeField]
        private Image _bigImage = null;
        [SerializeField]
        private Image _descriptionImage = null;
        [SerializeField]
        private Button _buyButton = null;
        [SerializeField]
        private Button _purchasedButton = null;

        public delegate void BuyClickedHandler(PremShopItem item);

        private BuyClickedHandler _onBuyClicked;
        private PremShopItem _item;

        void Start()
        {
            // The lambda reads _onBuyClicked and _item at click time, not at registration. The
            // handler and item can therefore be set before or after Start, but a handler must be
            // set before the first click.
            _buyButton.onClick.AddListener(() => _onBuyClicked(_item));

        }

        public void SetBuyHandler(BuyClickedHandler onBuyClicked)
        {
            _onBuyClicked = onBuyClicked;
        }

        public void SetShopItem(PremShopItem item)
        {
            _item = item;

            // The path is the folder and name joined with a slash, with no extension. If no asset
            // exists at that path, Resources.Load gives a null sprite.
            var icon = Resources.Load<Sprite>(item.IconFolder + "/" + item.IconName);
            // _image, _bigImage and _descriptionImage are optional and null-checked. The text and
            // button fields are used without checks, so they must be assigned.
            if (_image != null)
            {
                _image.sprite = icon;
            }
            _titleText.SetText(_item.NameKey);
            _descriptionText.SetText(_item.DescriptionKey);
            // The escaped comma is a literal placed before the last two digits. A Price of 12345
            // shows as 123,45$, and a Price of 5 shows as 0,05$.
            _priceText.text = string.Format("{0:0\\,00}$", _item.Price);
            // Exactly one of the two buttons ends up active, so this view offers no buy click for
            // an item marked as purchased.
            if (!_item.Purchased)
            {
                _buyButton.gameObject.SetActive(true);
                _purchasedButton.gameObject.SetActive(false);
            }
            else
            {
                _buyButton.gameObject.SetActive(false);
                _purchasedButton.gameObject.SetActive(true);
            }

            if (_bigImage != null)
            {
                _bigImage.sprite = Resources.Load<Sprite>(PremShopItem.BigIconsFolder + "/" + item.BigIconKey);
            }
            if (_descriptionImage != null)
            {
                _descriptionImage.sprite = Resources.Load<Sprite>(PremShopItem.DescriptionIconsFolder + "/" + item.DescriptionIconKey);
            }


        }
    }
}
