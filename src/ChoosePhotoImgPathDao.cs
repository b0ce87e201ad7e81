/// <summary>
/// Carries a single image URL path as a settable string.
/// </summary>
public class ChoosePhotoImgPathDao
{
    public ChoosePhotoImgPathDao ()
	{
	}
    public string ImageURLPath { get; set; }
}
