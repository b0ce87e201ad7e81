/// <summary>
/// Identity the user picks after signing up; stored as ZFTools identity (0 is none yet).
/// </summary>
public enum CustomerIdentity
{
    YeZhu = 1,
    Office = 2,
    Factory = 3,
    Dealer = 4
}
