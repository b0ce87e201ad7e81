/// <summary>
/// The logged-in account as the login replies return it. It is stored as JSON (ZFTools login data)
/// and read back with both LitJson and Newtonsoft, so it holds only plain members.
/// </summary>
public class MutilDeviceLoginReponseResultData
{
    /// <summary>
    /// Where the account was registered from; 0 is any source without a gift of its own.
    /// </summary>
    public enum CustomerRegisterFromSourceType
    {
        RegFrom_PUB_Promote = 1
    }

    public MutilDeviceLoginReponseResultData()
    {
    }

    public int ID { get; set; }
    /// <summary>
    /// Null until the user has chosen an identity (CustomerIdentity).
    /// </summary>
    public int? IdentityType { get; set; }
    public bool IsProductModelQCTester { get; set; }
    public bool IsReadRegisterCylelixGiftPack { get; set; }
    public CustomerRegisterFromSourceType RegisterfromSource { get; set; }
    public string NickName { get; set; }
    public string ImageUrl { get; set; }
    public string PhoneNumber { get; set; }
    public string AddressDetail { get; set; }
    public int CompanyID { get; set; }
    public string CompanyName { get; set; }
    public string CompanyIpadLogoUrl { get; set; }
    public string LicenseCode { get; set; }
    /// <summary>
    /// yyyy-MM-dd HH:mm
    /// </summary>
    public string YZAppMemberShipExpiredOn { get; set; }
    /// <summary>
    /// Range type in use (0 office, 1 civil) and the ones the account may switch to.
    /// </summary>
    public int CustomerCurrentRangeType { get; set; }
    public int[] CustomerSupportRangeTypes { get; set; }
}
