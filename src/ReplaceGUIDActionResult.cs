namespace GaiaDrawingEnginee.ActionResults
{
    /// <summary>
    /// 替换户型数据中 GUID 的结果；NewDataContextXmlString 为替换后的户型数据
    /// </summary>
    public class ReplaceGUIDActionResult
    {
        public bool IsSuccess;
        public string NewDataContextXmlString;
    }
}
