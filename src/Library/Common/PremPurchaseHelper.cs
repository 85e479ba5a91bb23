/*
 * Handles in-app purchases through the native billing plugin and reports bought product ids
 * through OnApplyPurchase. Product details load lazily: a restore or purchase requested before
 * products are loaded first asks for them, and OnDidFinishProductsRequest resumes the pending
 * operation, a purchase if _processingSku is set and otherwise a restore. One completion handler
 * field is shared by every operation, so starting a new one replaces the handler of one still in
 * flight. Enabling the primary instance registers the billing events and restores past purchases
 * with no handler.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using System.Linq;

namespace Branovia.PotatoBaron.Library.Common
{
    public class PremPurchaseHelper : MonoBehaviour
    {
        /// <summary>
        /// Null until the first successful product request; while it is null, every operation loads
        /// products first.
        /// </summary>
        private BillingProduct[] _loadedProducts;
        /// <summary>
        /// Handler of the most recent operation; it is never cleared after use, so later billing
        /// events such as a finishing transaction also report to it.
        /// </summary>
        private OperationCompletedHandler _operationCompletedHandler;
        /// <summary>
        /// Sku waiting for products to load; when it is set, the products callback resumes a
        /// purchase instead of a restore.
        /// </summary>
        private string _processingSku;

        public event ApplyPurchaseHandler OnApplyPurchase;

        private void Awake()
        {
            Debug.Log("[PurchaseController] Awake: ");
        }

        private void OnEnable()
        {
            // Skips subscribing on a duplicate Context that is being destroyed, so billing events
            // are handled by one instance.
            if (GetComponent<Context>().Redundant)
            {
                return;
            }
            Debug.Log("[PurchaseController] OnEnable: ");
            // Register for billing events
            Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
            Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
            Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;

            // Restore
            RestoreCompletedTransactions(null);
        }

        private void OnDisable()
        {
            if (GetComponent<Context>().Redundant)
            {
                return;
            }
            Debug.Log("[PurchaseController] OnDisable: ");
            // Un-Register for billing events
            Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishProductsRequest;
            Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
            Billing.DidFinishRestoringPurchasesEvent -= OnDidFinishRestoringPurchases;
        }

        private void LoadProducts()
        {
            // Does nothing when billing is unavailable, and then no products callback follows.
            if (NPBinding.Billing.IsAvailable())
            {
                Debug.Log("[PurchaseController] LoadProducts: c=" + NPSettings.Billing.Products.Length);
                NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
            }
        }

        /// <summary>
        /// Update state from server.
        /// </summary>
        /// <param name="completeHandler">Invoked with error text or null on success</param>
        public void RestoreCompletedTransactions(OperationCompletedHandler completeHandler)
        {
            Debug.Log("[PurchaseController] RestoreCompletedTransactions: ");
            // Unavailable billing fails at once with a message; a null handler is accepted here.
            if (!NPBinding.Billing.IsAvailable())
            {
                if (completeHandler != null)
                {
                    completeHandler("Billing is not available.");
                }
            }
            else
            {
                _operationCompletedHandler = completeHandler;
                if (_loadedProducts == null)
                {
                    // Products load first; OnDidFinishProductsRequest then finds _processingSku
                    // null and calls back here, which now restores.
                    LoadProducts();
                }
                else
                {
                    NPBinding.Billing.RestorePurchases();
                }
            }
        }

        public void MakePurchase(string sku, OperationCompletedHandler completeHandler)
        {
            Debug.Log("[PurchaseController] MakePurchase: " + sku);

            // Unlike RestoreCompletedTransactions, completeHandler is called here without a null
            // check, so callers pass a non-null handler.
            if (!NPBinding.Billing.IsAvailable())
            {
                completeHandler("Billing is not available.");
            }
            else
            {
                _operationCompletedHandler = completeHandler;
                if (_loadedProducts == null)
                {
                    // Remembered so the products callback can retry this purchase once products
                    // arrive.
                    _processingSku = sku;
                    LoadProducts();
                }
                else
                {
                    var purchaseProduct = _loadedProducts.FirstOrDefault(
                            tmpProduct => sku.Equals(tmpProduct.ProductIdentifier));

                    // A sku missing from the loaded products throws instead of reporting through
                    // the handler.
                    if (purchaseProduct == null)
                    {
                        throw new System.SystemException("No BillingProduct found for Purchase '" + sku + "'.");
                    }

                    Debug.Log("[PurchaseController] MakePurchase: " + purchaseProduct);
                    // An owned product reports "Already purchased." instead of buying; otherwise
                    // the result arrives through OnDidFinishTransaction.
                    if (!NPBinding.Billing.IsProductPurchased(purchaseProduct))
                    {
                        NPBinding.Billing.BuyProduct(purchaseProduct);
                    }
                    else
                    {
                        completeHandler("Already purchased.");
                    }
                }
            }
        }

        private void OnDidFinishProductsRequest(BillingProduct[] regProducts, string error)
        {
            Debug.Log("[PurchaseController] OnDidFinishProductsRequest: succcess=" + (error == null)
                + "; error='" + error + "'; count=" + (regProducts == null ? 0 : regProducts.Length));

            // On failure the pending sku is dropped and the handler gets the error, which is null
            // when only regProducts was null.
            if (error != null || regProducts == null)
            {
                _processingSku = null;
                if (_operationCompletedHandler != null)
                {
                    _operationCompletedHandler(error);
                }
            }
            else
            {
                foreach (var pr in regProducts)
                {
                    Debug.Log("[PurchaseController] OnDidFinishProductsRequest product: " + pr);
                }

                _loadedProducts = regProducts;
                if (_processingSku == null)
                {
                    RestoreCompletedTransactions(_operationCompletedHandler);
                }
                else
                {
                    // Products are loaded now, so MakePurchase buys directly and does not set
                    // _processingSku again before it is cleared.
                    MakePurchase(_processingSku, _operationCompletedHandler);
                    _processingSku = null;
                }
            }
        }

        private void OnDidFinishTransaction(BillingTransaction transaction)
        {
            Debug.Log("[PurchaseController] OnDidFinishTransaction: " + transaction);
            if (transaction != null)
            {
                // An unverified transaction is only marked successful through custom verification
                // and is not applied in this call.
                if (transaction.VerificationState == eBillingTransactionVerificationState.NOT_CHECKED)
                {
                    transaction.OnCustomVerificationFinished(eBillingTransactionVerificationState.SUCCESS);
                }
                else
                {
                    // Only the PURCHASED state applies the product and reports transaction.Error;
                    // other states report nothing to the handler.
                    if (transaction.TransactionState == eBillingTransactionState.PURCHASED)
                    {
                        ApplyPurchase(transaction);
                        if (_operationCompletedHandler != null)
                        {
                            _operationCompletedHandler(transaction.Error);
                        }
                    }
                }
            }
        }

        private void OnDidFinishRestoringPurchases(BillingTransaction[] transactions, string error)
        {
            Debug.Log("[PurchaseController] OnDidFinishRestoringPurchases: count = " + transactions.Length + "; sucess = "
                    + (error == null) + "; " + error);
            if (error == null)
            {
                // Applies each product id once even when several restored transactions share it.
                var skuToCompare = new System.Collections.Generic.List<string>();
                foreach (var purchase in transactions)
                {
                    if (!skuToCompare.Contains(purchase.ProductIdentifier))
                    {
                        Debug.Log("[PurchaseController] OnDidFinishRestoringPurchases transaction: " + purchase);
                        ApplyPurchase(purchase);
                        skuToCompare.Add(purchase.ProductIdentifier);
                    }
                }
            }

            // The handler gets the error, null on success, whether or not anything was restored.
            if (_operationCompletedHandler != null)
            {
                _operationCompletedHandler(error);
            }
        }

        private void ApplyPurchase(BillingTransaction transaction)
        {
            Debug.Log("[PurchaseController] ApplyPurchase: " + transaction);
            // The primary Context subscribes to this event in its Awake, so applied purchases
            // reach its OnApplyPurchase.
            OnApplyPurchase(transaction.ProductIdentifier);
        }

        public delegate void ApplyPurchaseHandler(string sku);
        /// <summary>
        /// The error is null on success and a message otherwise.
        /// </summary>
        public delegate void OperationCompletedHandler(string error);
    }
}
