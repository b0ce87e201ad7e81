/// <summary>
/// A sub-group of a model (the children whose names contain Code) and the shader it is drawn with.
/// </summary>
public class ProductModelSubGroups
{
    public ProductModelSubGroups()
    {
    }

    public string Code { get; set; }
    public string ShaderUrl { get; set; }
}
