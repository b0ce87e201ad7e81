/// <summary>
/// HouseLayoutSolutionDto.ProviderVersion: 1 old, 2 new.
/// </summary>
public enum Enum_SolutionVersion
{
    Old = 1,
    New = 2
}
