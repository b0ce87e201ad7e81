/// <summary>
/// The app a login, registration or verification code is for; sent to the server as AppID.
/// </summary>
public enum AppIDType
{
    CALVOVIK = 1,
    YZAapp = 2
}
