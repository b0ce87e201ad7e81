/// <summary>
/// HouseLayoutSolutionDto.ProviderVersion: 1 the original plans, 2 plans of dragged models.
/// </summary>
public enum ProviderVersionType
{
    Original = 1,
    DragModel = 2
}
