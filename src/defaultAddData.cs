/// <summary>
/// Envelope of the newer server replies; it carries the same fields as defaultData.
/// </summary>
public class defaultAddData : defaultData
{
    public defaultAddData()
    {
    }
}
