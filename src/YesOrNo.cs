/// <summary>
/// Flag values of the DTOs (DeleteStatus 1 means deleted).
/// </summary>
public enum YesOrNo
{
    Yes = 1
}
