/// <summary>
/// Delete state of a plan record (DeleteStatus, State): 0 normal, 1 deleted.
/// </summary>
public enum state
{
    Normal = 0,
    Delete = 1
}
