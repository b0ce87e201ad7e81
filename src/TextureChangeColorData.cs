/// <summary>
/// A recoloured texture as the local database keeps it.
/// </summary>
public class TextureChangeColorData
{
    public TextureChangeColorData()
    {
    }
}
