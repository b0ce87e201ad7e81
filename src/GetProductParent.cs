/*
 * Shapes for looking up a product's parent: the request sends a customer and a long product ID,
 * and the response nests the parent's int ID under Result.
 */
using UnityEngine;

public class GetProductParentRequestData:defaultRequestData
{
    public int CustomerID;
    public long ProductID;
}
public class GetProductParentResponseData : defaultData
{
    public GetProductParentResponseData() { }
    public GetProductParentResponseResultData Result { set; get; }

}
public class GetProductParentResponseResultData
{
    public GetProductParentResponseResultData() { }
    public int ParentProductID { set; get; }

}
