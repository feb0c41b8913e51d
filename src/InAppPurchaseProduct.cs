/// <summary>
/// A store product's id and price label, with a sort order.
/// </summary>
public class InAppPurchaseProduct
{
	public string storeProductId = string.Empty;
	public string storePriceLabel = string.Empty;
	public int sortingOrder;
}
