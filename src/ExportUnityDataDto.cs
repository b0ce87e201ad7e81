/// <summary>
/// A scan the iOS host hands over to be built into a plan (DrawRoomScript.readScanningData).
/// </summary>
public class ExportUnityDataDto
{
    public ExportUnityDataDto()
    {
    }
}
