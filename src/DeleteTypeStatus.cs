/// <summary>
/// DeleteStatus set on a product removed while it is refilled.
/// </summary>
public enum DeleteTypeStatus
{
    chongmanxinceshi = 1
}
