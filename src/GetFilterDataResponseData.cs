/// <summary>
/// Reply of the catalogue filter query of one menu.
/// </summary>
public class GetFilterDataResponseData : defaultData
{
    public GetFilterDataResponseData()
    {
    }

    public GetFilterDataResponseResultData Result { get; set; }
}
