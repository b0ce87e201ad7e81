/// <summary>
/// HouseLayoutSolutionDto.ProviderVersion of plans built from blocks (the newer version 2).
/// </summary>
public enum ProviderType
{
    Lego = 2
}
