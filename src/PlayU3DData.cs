/// <summary>
/// What the designer scene is opened with: the solution (its ID, JSON and name, or ID -1 and no
/// data for a new one), its client, the range type of the user's company and the diagnosis log.
/// </summary>
public class PlayU3DData
{
    public PlayU3DData()
    {
    }

    public int houseLayoutSolutionID { get; set; }
    public string houseLayoutSolutionData { get; set; }
    public string HouseLayoutSolutionName { get; set; }
    public int ProviderVersion { get; set; }
    public string RoomGUID { get; set; }
    public string ClientGUID { get; set; }
    public string UserCompanyRange { get; set; }
    public string DesignInfoDataJson { get; set; }
    public bool IsRestore { get; set; }
    public bool isOpenSolutionLibrary { get; set; }
    public bool isOpenDiagnosis { get; set; }
    public string diagnosisFolderName { get; set; }
}
