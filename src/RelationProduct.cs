/// <summary>
/// Links a product ID to related product, model, texture and price IDs. All of them are zero by
/// default, and Clone copies the object.
/// </summary>
public class RelationProduct
{
	public RelationProduct()
	{
		this.ProductID = 0;
		this.RelationProductID = 0;
		this.ModelID = 0;
		this.TextureMakeUpID = 0;
        this.PriceID = 0;
    }
	/// <summary>
	/// A shallow copy is enough because every property is an int.
	/// </summary>
	public RelationProduct Clone()
	{
		return (RelationProduct)this.MemberwiseClone();
	}
	public int ProductID
	{
		get;
		set;
	}
	public int RelationProductID
	{
		get;
		set;
	}
	public int ModelID
	{
		get;
		set;
	}
	public int TextureMakeUpID
	{
		get;
		set;
	}
    public int PriceID
    {
        get;
        set;
    }
}
