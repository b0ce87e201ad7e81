/// <summary>
/// Where the house of a solution is: province, city, county, community and house type.
/// </summary>
public class HouseSolutionArea
{
    public HouseSolutionArea()
    {
    }

    public string SolutionGUID { get; set; }
    public string Province { get; set; }
    public string City { get; set; }
    public string County { get; set; }
    public string CommunityName { get; set; }
    public string HouseType { get; set; }
}
