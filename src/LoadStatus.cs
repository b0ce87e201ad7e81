/// <summary>
/// Paging state of the material lists.
/// </summary>
public enum LoadStatus
{
    None,
    Waiting,
    BeginLoading,
    Loading,
    Finished
}
