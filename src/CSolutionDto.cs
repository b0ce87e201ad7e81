using System.Collections.Generic;

/// <summary>
/// What a solution shows of itself: its main image and its images (HouseLayoutSolutionDto
/// derives from it).
/// </summary>
public class CSolutionDto
{
    public CSolutionDto()
    {
    }

    public string MainImageFullName { get; set; }
    public List<D3ProductScreenshotRelationshipDto> solutionTextures = new List<D3ProductScreenshotRelationshipDto>();
}
