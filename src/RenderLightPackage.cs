/// <summary>
/// Light presets of the render (RenderLight.setDefaultByPlywoodOrPaint).
/// </summary>
public enum RenderLightPackage
{
    Empty,
    Plywood,
    Paint,
    PaintPlus,
    DefOffice,
    SolriTia
}
