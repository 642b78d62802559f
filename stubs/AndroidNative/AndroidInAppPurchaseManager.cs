// Stand-in for the Android Native billing plug-in: answers unpaid. A purchase fails and the inventory
// is empty, unless a test adds a product (Inventory.AddProduct); a purchase of an added product succeeds.
using System;
using System.Collections.Generic;

public class BillingResult
{
    public bool IsSuccess;
    public string Sku;
}

public class AndroidInventory
{
    HashSet<string> purchased = new HashSet<string>();

    public void AddProduct(string sku) { purchased.Add(sku); }
    public bool IsProductPurchased(string sku) { return purchased.Contains(sku); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionProductPurchased;
    public AndroidInventory Inventory = new AndroidInventory();

    public void Purchase(string sku)
    {
        BillingResult result = new BillingResult { IsSuccess = Inventory.IsProductPurchased(sku), Sku = sku };
        Console.WriteLine("Billing: purchase " + sku + (result.IsSuccess ? " succeeded" : " failed (unpaid)"));
        if (ActionProductPurchased != null) ActionProductPurchased(result);
    }
}
