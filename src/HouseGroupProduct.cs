/// <summary>
/// A group of products in the plan. Products is the comma list of its products' GUIDs, key the
/// chain of its parent groups' GUIDs ("_parent_..."), Level 1 a top-level group. coordinate is
/// "x_y_z", realSize "l_w_h", FlipStatus the mirror flags ("00" none); DeleteStatus 1 is deleted.
/// </summary>
public class HouseGroupProduct
{
    public HouseGroupProduct()
    {
    }

    public string GUID { get; set; }
    public string HouseLayoutGUID { get; set; }
    public string RoomDtoGUID { get; set; }
    public string ParentGUID { get; set; }
    public string key { get; set; }
    public int Level { get; set; }
    public string Products { get; set; }
    public string coordinate { get; set; }
    public string realSize { get; set; }
    public double angel { get; set; }
    public double marginFloor { get; set; }
    public string FlipStatus { get; set; }
    public string FavoriteGroupGUID { get; set; }
    public int DeleteStatus { get; set; }

    public HouseGroupProduct Clone()
    {
        return (HouseGroupProduct)this.MemberwiseClone();
    }
}
