/// <summary>
/// DeleteStatus of the plan DTOs: 1 is deleted (Precord marks a record dropped by a merge).
/// </summary>
public enum DeleteStatus
{
    deleted = 1,
    Precord = 1
}
