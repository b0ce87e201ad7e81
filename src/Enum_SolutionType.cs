/// <summary>
/// HouseLayoutSolutionDto.ProviderType of plans drawn with the accurate drawing engine.
/// </summary>
public enum Enum_SolutionType
{
    Technology = 2
}
