/*
 * Shows or hides its GameObject by purchase state: it is visible only when _purchase is bought and
 * _conflictionPurchase is either Purchase.None or not bought.
 */
using UnityEngine;
using Branovia.PotatoBaron.Game.Shop;

namespace Branovia.PotatoBaron.Game.Upgrades
{
    public class UpgradeView : MonoBehaviour
    {
        [SerializeField] private Purchase _purchase;
        [SerializeField] private Purchase _conflictionPurchase;

        public void UpdateUpradeState()
        {
            gameObject.SetActive((_conflictionPurchase == Purchase.None || !ShopUtils.IsPurchased(_conflictionPurchase)) && ShopUtils.IsPurchased(_purchase));
        }
    }
}
