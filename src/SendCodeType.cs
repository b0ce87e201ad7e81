/// <summary>
/// Purpose of a phone verification code; sent to the server with the code request.
/// </summary>
public enum SendCodeType
{
    CALVOVIK_SendPhoneCode = 1,
    YZAPP_PlayerRegister = 2
}
