/// <summary>
/// Reads coin amounts and prices for each product from the Google Play inventory; while
/// MobileManager is not initialised it returns 99999 coins and "$0.00" instead.
/// </summary>
public static class InAppProductData
{
  public static int getCoins(EInAppProduct product)
  {
    if (!BaseManager<MobileManager>.Instance.Init)
      return 99999;
    GoogleProductTemplate googleProductTemplate = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(product.ToString());
    // The coin count is the number before the first space of the title, e.g. a title "500 Coins"
    // gives 500.
    int num = int.Parse(googleProductTemplate.title.Substring(0, googleProductTemplate.title.IndexOf(' ')));
    return num;
  }

  public static string getPrice(EInAppProduct product)
  {
    if (!BaseManager<MobileManager>.Instance.Init)
      return "$0.00";
    GoogleProductTemplate googleProductTemplate = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(product.ToString());
    return googleProductTemplate.price.Replace(" ", string.Empty);
  }
}
