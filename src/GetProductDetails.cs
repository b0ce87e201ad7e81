/*
 * Request and response shapes for fetching several products' details: the request names a customer
 * and a list of product IDs, and the response nests the product list and a record count under
 * Result.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetProductDetailsRequestData:defaultRequestData
{
    public int CustomerID;//客户ID

    public List<string> ProductIDs;//要查询的产品ID列表
}
public class GetProductDetailsResponseData : defaultData
{
    public GetProductDetailsResponseData() { }
    public GetProductDetailsResponseResultData Result { set; get; }

}

public class GetProductDetailsResponseResultData
{
    public GetProductDetailsResponseResultData() { }
    public List<ServiceResponseProductData> Products;//单产品详细数据

    public int RecordCount { set; get; }

}
