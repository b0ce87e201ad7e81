/*
 * Plain data holders for two execution-log calls (start and end) and for a product model query.
 * Each response type pairs with one request, and the model query response nests its payload under
 * Result. No type here has logic, and every constructor is empty, so numbers start at 0, bools at
 * false, and strings, lists and nested results at null until something fills them.
 */
using System.Collections.Generic;
using UnityEngine;

/* 执行开始记录 */
public class ExecutionLogStartRequestData
{

    public ExecutionLogStartRequestData() { }

    /// <summary>
    ///  调用接口的类型。

    /// </summary>
    public string APIName
    {
        set;get;
    }
}

/* 用于返回参数的类 */
public class ExecutionLogStartResponseResultData : defaultData
{
    public ExecutionLogStartResponseResultData() { }
    public int Result
    {
        set;get;
    }

}


/* 执行结束记录 */
public class ExecutionLogEndRequestData
{

    public ExecutionLogEndRequestData() { }

    /// <summary>
    /// Typed as int, so any log ID sent in this request must fit the signed 32-bit range, up to
    /// 2147483647.
    /// </summary>
    public int executionLogID {

        set; get;
    }
}

/* 执行结束记录返回参数 */
public class ExecutionLogEndResponseResultData : defaultData
{
    public ExecutionLogEndResponseResultData() { }

}

/* 查询产品模型参数列表实体类 */
public class GetProductModelsResponseData : defaultData
{
    public GetProductModelsResponseData() { }

    /* 查询产品模型参数列表 */
    public GetProductModelsResponseResultData Result
    {
        set; get;
    }

}

/* 查询产品模型参数列表 */
public class GetProductModelsResponseResultData 
{
    public GetProductModelsResponseResultData() { }

    /* 查询产品模型参数列表 */
    public List<ServiceResponseProductModelData> Models;


    /// <summary>
    /// 编号
    /// </summary>
    public int ID
    {
        set; get;
    }

    /// <summary>
    /// 需要铺设的面积（单位：平方米）
    /// </summary>
    public long AreaSizeSquareMeters
    {
        set; get;
    }
    /// <summary>
    /// 是否允许透光
    /// </summary>
    public  bool RenderCanPassLight
    {
        set; get;
    }




}
