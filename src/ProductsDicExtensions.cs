using System.Collections.Generic;

/// <summary>
/// Lookups in the product dictionaries that a layout load fills, keyed by product ID.
/// </summary>
public static class ProductsDicExtensions
{
    /// <summary>
    /// The product with this ID, or null when the ID is empty or not loaded.
    /// </summary>
    public static Products GetProductDto(this Dictionary<string, Products> dic, string productID)
    {
        Products pro;
        if (dic == null || string.IsNullOrEmpty(productID) || !dic.TryGetValue(productID, out pro))
        {
            return null;
        }
        return pro;
    }
}
