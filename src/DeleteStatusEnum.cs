/// <summary>
/// DeleteStatus of the plan DTOs: 1 is deleted.
/// </summary>
public enum DeleteStatusEnum
{
    Deleted = 1
}
