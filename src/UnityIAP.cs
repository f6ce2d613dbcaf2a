/*
 * Passes each IStoreListener event from Unity IAP to the matching delegate field; an event whose
 * delegate is unset does nothing.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

// 스토어 리스너: 각 호출을 대리자로 넘긴다
public class UnityIAP : IStoreListener
{
    public Action<IStoreController, IExtensionProvider> Initialized;
    public Action<InitializationFailureReason> InitializeFailed;
    public Func<PurchaseEventArgs, PurchaseProcessingResult> Purchase;
    public Action<Product, PurchaseFailureReason> PurchaseFailed;

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        if (Initialized != null)
        {
            Initialized(controller, extensions);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        if (InitializeFailed != null)
        {
            InitializeFailed(error);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // With no Purchase handler the purchase is reported Complete, which Unity IAP treats as
        // finished and does not deliver again.
        return Purchase != null ? Purchase(args) : PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        if (PurchaseFailed != null)
        {
            PurchaseFailed(product, reason);
        }
    }
}
