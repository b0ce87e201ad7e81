/// <summary>
/// HouseLayoutSolutionDto.ProviderType: 1 drawn freely, 2 drawn with the accurate (Gaia) drawing engine.
/// </summary>
public enum MyProgramTypes
{
    IndependentDraw = 1,
    AccurateDrawing = 2
}
