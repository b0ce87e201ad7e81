using System.Collections.Generic;

/// <summary>
/// The filter choices of one menu: materials, styles and the extra product properties.
/// </summary>
public class GetFilterDataResponseResultData
{
    public GetFilterDataResponseResultData()
    {
    }

    public List<string> Materials { get; set; }
    public List<string> Styles { get; set; }
    public List<ClientMeunFilterProductExtraData> ProductExtraData { get; set; }
}
