/// <summary>
/// HouseLayoutSolutionDto.basicsProviderType: how the plan was first drawn (1 free drawing, 2 accurate drawing).
/// </summary>
public enum BasicsProviderType
{
    FreedomModel = 1,
    Master = 2
}
