/// <summary>
/// The floor-plan image laid under the plan to trace it (facsimile): its file, its scale to the
/// plan and its rotation in degrees.
/// </summary>
public class HouseLayoutSolutionDiagramDto
{
    public HouseLayoutSolutionDiagramDto()
    {
    }

    public string gUID { get; set; }
    public string downLoadUrl { get; set; }
    public string facsimileImagename { get; set; }
    public float scale { get; set; }
    public double angle { get; set; }
}
