/// <summary>
/// Base of the request bodies: the client's OS and device type, as every other request sends them.
/// </summary>
public class defaultRequestData
{
    public int ClientOSType;
    public int DeviceType;
}
