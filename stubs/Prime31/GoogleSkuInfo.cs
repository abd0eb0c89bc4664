// Stand-in for Prime31 Google billing: a product's store details.
public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
	public string description;
}
