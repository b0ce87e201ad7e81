using System.Collections.Generic;

/// <summary>
/// Reply of the client menu query: the top level of the left menu tree.
/// </summary>
public class GetClientMeunMateResponseData : defaultData
{
    public GetClientMeunMateResponseData()
    {
    }

    public List<ClientMeunData> Result { get; set; }
}
