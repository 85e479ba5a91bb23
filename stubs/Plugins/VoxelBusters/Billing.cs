/*
 * Stand-in for the VoxelBusters billing service. It answers unpaid: a products request returns the
 * requested products, a purchase ends in a failed transaction with an error text, a restore finds
 * nothing bought and no product counts as purchased. Results are raised through the static events
 * at once; a transaction's custom verification raises its purchase event again.
 */
using System;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState
    {
        PURCHASED,
        FAILED
    }

    public enum eBillingTransactionVerificationState
    {
        NOT_CHECKED,
        SUCCESS,
        FAILED
    }

    public class BillingProduct
    {
        public string ProductIdentifier { get; set; }

        public override string ToString()
        {
            return "BillingProduct[" + ProductIdentifier + "]";
        }
    }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; set; }
        public eBillingTransactionState TransactionState { get; set; }
        public eBillingTransactionVerificationState VerificationState { get; set; }
        public string Error { get; set; }

        public void OnCustomVerificationFinished(eBillingTransactionVerificationState verificationState)
        {
            VerificationState = verificationState;
            Billing.RaiseDidFinishProductPurchase(this);
        }

        public override string ToString()
        {
            return "BillingTransaction[" + ProductIdentifier + ", " + TransactionState + ", " + VerificationState + ", " + Error + "]";
        }
    }

    public class Billing
    {
        public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
        public static event Action<BillingTransaction> DidFinishProductPurchaseEvent;
        public static event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

        public bool IsAvailable()
        {
            return true;
        }

        public void RequestForBillingProducts(BillingProduct[] products)
        {
            DidFinishRequestForBillingProductsEvent?.Invoke(products, null);
        }

        public virtual bool IsProductPurchased(BillingProduct product)
        {
            return false;
        }

        public virtual void BuyProduct(BillingProduct product)
        {
            RaiseDidFinishProductPurchase(new BillingTransaction
            {
                ProductIdentifier = product.ProductIdentifier,
                TransactionState = eBillingTransactionState.FAILED,
                Error = "Purchases are not available: there is no store here."
            });
        }

        public virtual void RestorePurchases()
        {
            RaiseDidFinishRestoringPurchases(new BillingTransaction[0], null);
        }

        protected internal static void RaiseDidFinishProductPurchase(BillingTransaction transaction)
        {
            DidFinishProductPurchaseEvent?.Invoke(transaction);
        }

        protected static void RaiseDidFinishRestoringPurchases(BillingTransaction[] transactions, string error)
        {
            DidFinishRestoringPurchasesEvent?.Invoke(transactions, error);
        }
    }
}
