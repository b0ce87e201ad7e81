/// <summary>
/// Layers of the scene set by the scene (EScreen: the render screens, not selectable).
/// </summary>
public enum MyEnumLayer
{
    EScreen = 8
}
