using System.Collections.Generic;

/// <summary>
/// One entry of the left menu tree. Type: 0 search, 1 favourites, 2 AI rooms, 3 none, other a
/// catalogue. Scope: 0 3D only, 1 2D only, 3 hidden, other both. TitleDisplayType 1 shows the
/// title image; ProcessType 1 opens the first sub-menu at once. Level counts from 0 at the top.
/// </summary>
public class ClientMeunData
{
    public ClientMeunData()
    {
    }

    public int ID { get; set; }
    public string Title { get; set; }
    public int Type { get; set; }
    public int Scope { get; set; }
    public int Level { get; set; }
    public int ProcessType { get; set; }
    public int TitleDisplayType { get; set; }
    public string TitleImageUrl { get; set; }
    public string TitleSelectedImageUrl { get; set; }
    public List<ClientMeunData> SubMenus = new List<ClientMeunData>();
}
