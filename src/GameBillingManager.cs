/// <summary>
/// Hands in-app purchases to the Google Play store; a purchase the store confirms unlocks the product.
/// </summary>
public class GameBillingManager
{
    static GameBillingManager()
    {
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
    }

    public static void purchase(string sku)
    {
        AndroidInAppPurchaseManager.Instance.Purchase(sku);
    }

    private static void OnProductPurchased(BillingResult result)
    {
        if (result.IsSuccess)
        {
            IOSPaymentManager.UnlockProducts(result.Sku, Umeng.GA.PaySource.GooglePlay);
        }
    }
}
