using UnityEngine;

/// <summary>
/// Unlocks a bought product: saves it as bought and reports the payment to Umeng.
/// </summary>
public class IOSPaymentManager
{
    public static void UnlockProducts(string sku, Umeng.GA.PaySource source)
    {
        PlayerPrefs.SetInt(sku, 1);
        // The price is the store's; the game does not know it.
        Umeng.GA.Pay(0, source, 0);
    }
}
