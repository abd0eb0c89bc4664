// Stand-in for Prime31 Google billing: a purchase record.
public class GooglePurchase
{
	public string productId;
	public string signature;
	public string originalJson;
}
