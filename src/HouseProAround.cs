/// <summary>
/// Chairs set around a main product (a table): AroundProNum chairs of product AroundProID at
/// AroundProSpace from each other and MainProSpace from the table, on the sides listed in
/// AroundType (comma list). SubProGUIDs is the comma list of the chairs' GUIDs; DeleteStatus 1 is deleted.
/// </summary>
public class HouseProAround
{
    public HouseProAround()
    {
    }

    public string GUID { get; set; }
    public string MainProductGUID { get; set; }
    public string MainProductID { get; set; }
    public double MainProX { get; set; }
    public double MainProY { get; set; }
    public int MainProLength { get; set; }
    public int MainProWidth { get; set; }
    public double MainProSpace { get; set; }
    public string AroundProID { get; set; }
    public int AroundProNum { get; set; }
    public double AroundProSpace { get; set; }
    public string AroundType { get; set; }
    public double AroundRadian { get; set; }
    public string SubProGUIDs { get; set; }
    public int DeleteStatus { get; set; }

    public HouseProAround Clone()
    {
        return (HouseProAround)this.MemberwiseClone();
    }
}
