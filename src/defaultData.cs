/// <summary>
/// Envelope of every server reply: the success flag, the error text, and userInfoStr, which the API
/// layer fills with the caller's userInfo so a late reply can be matched to its request.
/// </summary>
public class defaultData
{
    public defaultData()
    {
    }

    public bool IsOperationSuccess { get; set; }
    public string ErrorMessage { get; set; }
    public string userInfoStr { get; set; }
}
