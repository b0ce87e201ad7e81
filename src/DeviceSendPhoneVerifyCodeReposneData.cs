/// <summary>
/// Reply of the verification-code request; for a test account Result.IsFake is set and the code comes back.
/// </summary>
public class DeviceSendPhoneVerifyCodeReposneData : defaultData
{
    public DeviceSendPhoneVerifyCodeReposneData()
    {
    }

    public SendPhoneCodeReponseData Result { get; set; }
}
