/// <summary>
/// State of a custom image record (State 1 is deleted).
/// </summary>
public enum DeleteState
{
    Delete = 1
}
