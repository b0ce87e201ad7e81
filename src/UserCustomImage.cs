/// <summary>
/// A user's uploaded image as the local database keeps it: its server ID and download URL.
/// </summary>
public class UserCustomImage
{
    public UserCustomImage()
    {
    }

    public string ID { get; set; }
    public string DownloadUrl { get; set; }
}
