using System.Collections.Generic;

/// <summary>
/// A texture (make-up) of a product model: its bundle, image, normal map and wrapper URLs with
/// their sizes in bytes, its size in mm, and the shader of each sub-group of the model.
/// </summary>
public class ProductModelTextures
{
    public ProductModelTextures()
    {
    }

    public string ID { get; set; }
    public string ModelID { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public string ImageU3DUrl { get; set; }
    public int ImageU3DFileResourceSize { get; set; }
    public string smallImageU3DUrl { get; set; }
    public int smallImageU3DUrlResourceSize { get; set; }
    public string NormalU3DUrl { get; set; }
    public int NormalU3DFileSizeByte { get; set; }
    public string ImageTextureUrl { get; set; }
    public int ImageTextureFileSizeByte { get; set; }
    public string SmallImageTextureUrl { get; set; }
    public int SmallImageTextureFileSizeByte { get; set; }
    public string WrapperUrl { get; set; }
    public int WrapperFileSizeByte { get; set; }
    public string SmallWrapperUrl { get; set; }
    public int SmallWrapperFileSizeByte { get; set; }
    public List<ProductModelSubGroups> TextureList = new List<ProductModelSubGroups>();
}
