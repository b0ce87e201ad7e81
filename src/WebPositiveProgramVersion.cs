/// <summary>
/// HouseLayoutSolutionDto.ProviderVersion as the web side numbers it.
/// </summary>
public enum WebPositiveProgramVersion
{
    version1 = 1,
    version2 = 2
}
