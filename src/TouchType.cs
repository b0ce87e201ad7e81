/// <summary>
/// Finger count of a drag in the 3D view. Global, so it hides UnityEngine.TouchType in the project's files.
/// </summary>
public enum TouchType
{
    Single = 1,
    Double = 2
}
