/// <summary>
/// Reply of the device and phone logins; Result is null when the login fails.
/// </summary>
public class MutilDeviceLoginReponseData : defaultData
{
    public MutilDeviceLoginReponseData()
    {
    }

    public MutilDeviceLoginReponseResultData Result { get; set; }
}
