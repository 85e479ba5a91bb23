/*
 * Drives one row of the upgrade shop. SetShopItem fills the icon, title, description and price
 * from an UpgradeShopItem and picks the blocked, buy or purchased button state, while Start wires
 * the blocked and buy buttons to handlers supplied through SetBuyHandler and SetBlockedHandler.
 * The description is built as a list of key-and-arguments fragments from the bonuses of the
 * matching UpgradeItemsContainer entry, then passed to SetMultiText in one call. The listeners
 * read the item and handlers only when clicked, so the setters may run before or after Start but
 * must have run before the player clicks.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Upgrades;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Game.Shop.View
{
    public class UpgradeShopItemView : MonoBehaviour
    {
        [SerializeField] private Image _image = default;
        [SerializeField] private LocalizedText _titleText = default;
        [SerializeField] private LocalizedText _descriptionText = default;
        [SerializeField] private LocalizedText _priceText = default;
        [SerializeField] private Text _countText = default;
        [SerializeField] private Image _countBack = default;
        [SerializeField] private Button _blockedButton = default;
        [SerializeField] private Button _buyButton = default;
        [SerializeField] private Button _purchasedButton = default;
        
        /// <summary>
        /// Read by the Start listeners on each click, so replacing a handler through its setter
        /// takes effect without registering listeners again.
        /// </summary>
        private BuyClickedHandler _onBuyClicked;
        private BlockedClickedHandler _onBlockedClicked;
        
        /// <summary>
        /// Last item given to SetShopItem; both listeners pass it to their handler.
        /// </summary>
        private UpgradeShopItem _item;

        private void Start()
        {
            // The purchased button gets no listener here.
            _blockedButton.onClick.AddListener(() => _onBlockedClicked(_item));
            _buyButton.onClick.AddListener(() => _onBuyClicked(_item));
        }

        public void SetBuyHandler(BuyClickedHandler onBuyClicked)
        {
            _onBuyClicked = onBuyClicked;
        }

        public void SetBlockedHandler(BlockedClickedHandler onBlockedClicked)
        {
            _onBlockedClicked = onBlockedClicked;
        }

        public void SetShopItem(UpgradeShopItem item)
        {
            _item = item;

            // The path is IconFolder and IconName joined by a slash, loaded from Resources;
            // SetNativeSize then resizes the image to the sprite's pixel size.
            _image.sprite = Resources.Load<Sprite>(item.IconFolder + "/" + item.IconName);
            _image.SetNativeSize();
            _titleText.SetText(_item.NameKey);
            
            var upgradeItem = UpgradeItemsContainer.Get(_item.Purchase);
            if (upgradeItem != null)
            {
                // Each entry pairs a localization key or literal separator with its format
                // arguments; the description key is always the first entry.
                var texts = new List<System.Tuple<string, object[]>>();
                texts.Add(new System.Tuple<string, object[]>(_item.DescriptionKey, new object[0]));
                
                // This is always the first bonus fragment, so it uses ". " without checking the
                // count.
                if (upgradeItem.HarvestBonus > 0 && upgradeItem.SlotGroups.Any(group => PotatoSlotGroupsContainer.Get(group).Manual))
                {
                    texts.Add(new System.Tuple<string, object[]>(". ", new object[0]));
                    texts.Add(new System.Tuple<string, object[]>("si_bonus_bush", new object[] {upgradeItem.HarvestBonus}));
                }

                // At most one of this block and the previous one runs; with no slot groups, Any is
                // false and All is true, so the harvest wording is chosen.
                if (upgradeItem.HarvestBonus > 0 && upgradeItem.SlotGroups.All(group => !PotatoSlotGroupsContainer.Get(group).Manual))
                {
                    // A count above 2 means a bonus is already listed (description, separator,
                    // key), so a comma joins the next one; otherwise ". " closes the description
                    // sentence.
                    if (texts.Count > 2)
                    {
                        texts.Add(new System.Tuple<string, object[]>(", ", new object[0]));
                    }
                    else
                    {
                        texts.Add(new System.Tuple<string, object[]>(". ", new object[0]));
                    }
                    texts.Add(new System.Tuple<string, object[]>("si_bonus_harvest", new object[] {upgradeItem.HarvestBonus}));
                }

                if (upgradeItem.InfectionChanceReduction > 0)
                {
                    // A manual harvest bonus plus an infection reduction gives: description, ". ",
                    // si_bonus_bush, ", ", si_bonus_infection_minus.
                    if (texts.Count > 2)
                    {
                        texts.Add(new System.Tuple<string, object[]>(", ", new object[0]));
                    }
                    else
                    {
                        texts.Add(new System.Tuple<string, object[]>(". ", new object[0]));
                    }
                    texts.Add(new System.Tuple<string, object[]>("si_bonus_infection_minus", new object[] {upgradeItem.InfectionChanceReduction}));
                }

                if (upgradeItem.RotChanceReduction > 0)
                {
                    if (texts.Count > 2)
                    {
                        texts.Add(new System.Tuple<string, object[]>(", ", new object[0]));
                    }
                    else
                    {
                        texts.Add(new System.Tuple<string, object[]>(". ", new object[0]));
                    }
                    texts.Add(new System.Tuple<string, object[]>("si_bonus_rot_minus", new object[] {upgradeItem.RotChanceReduction}));
                }

                // Skipped when the upgrade names no slot groups, so no empty field list is shown.
                if (upgradeItem.SlotGroups.Count > 0)
                {
                    texts.Add(new System.Tuple<string, object[]>(" ", new object[0]));
                    texts.Add(new System.Tuple<string, object[]>("si_bonus_for_fields", new object[0]));
                }
                
                // True after the first group, which selects the comma separator.
                var afterFirst = false;
                // For groups A and B this adds " ", A's name key, ", ", B's name key after
                // si_bonus_for_fields.
                for (var i = 0; i < upgradeItem.SlotGroups.Count; i++)
                {
                    if (afterFirst)
                    {
                        texts.Add(new System.Tuple<string, object[]>(", ", new object[0]));
                    }
                    else
                    {
                        texts.Add(new System.Tuple<string, object[]>(" ", new object[0]));
                    }
                    
                    texts.Add(new System.Tuple<string, object[]>(PotatoSlotGroupsContainer.Get(upgradeItem.SlotGroups[i]).NameKey, new object[0]));
                    afterFirst = true;
                }
                
                _descriptionText.SetMultiText(string.Empty, texts.ToArray());
            }
            else
            {
                _descriptionText.SetText(item.DescriptionKey);
            }

            _priceText.SetText("price_format", _item.Price);
            
            // Blocked is checked first, so a blocked item shows only the blocked button even if
            // Purchased is set. Each branch sets all five elements, so reusing the view for
            // another item leaves no stale state.
            if (_item.Blocked)
            {
                _blockedButton.gameObject.SetActive(true);
                _buyButton.gameObject.SetActive(false);
                _purchasedButton.gameObject.SetActive(false);
                _countText.gameObject.SetActive(false);
                _countBack.gameObject.SetActive(false);
            }
            else if (!_item.Purchased)
            {
                _blockedButton.gameObject.SetActive(false);
                _buyButton.gameObject.SetActive(true);
                _purchasedButton.gameObject.SetActive(false);
                _countText.gameObject.SetActive(false);
                _countBack.gameObject.SetActive(false);
            }
            else
            {
                _blockedButton.gameObject.SetActive(false);
                _buyButton.gameObject.SetActive(false);
                _purchasedButton.gameObject.SetActive(true);

                // Only reusable purchases show a count badge; Count 3 shows "x3".
                if (_item.Reusable)
                {
                    _countBack.gameObject.SetActive(true);
                    _countText.gameObject.SetActive(true);
                    _countText.text = "x" + _item.Count;
                }
                else
                {
                    _countText.gameObject.SetActive(false);
                    _countBack.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Both handlers receive the item from the last SetShopItem call.
        /// </summary>
        public delegate void BlockedClickedHandler(UpgradeShopItem item);
        public delegate void BuyClickedHandler(UpgradeShopItem item);
    }
}
