/// <summary>
/// Download state of a product model in the local database (0 not yet downloaded).
/// </summary>
public enum SourcesLoadStatus
{
    DownloadComplete = 1
}
