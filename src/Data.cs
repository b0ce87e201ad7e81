/*
 * Declares plain data classes that mirror the request and response bodies exchanged with a remote
 * service. They cover products, favourites, rendering, licensing, membership fees, app versions,
 * category filters, quotation orders and a province, city and area tree. Each class has only an
 * empty constructor and public members, so nothing is validated or computed here: a new instance
 * holds 0 in ints, false in bools, and null in strings, lists and nested objects. Response classes
 * that derive from defaultData or defaultAddData add one Result property, which is a single nested
 * object for some calls and a list for others. Quotation requests and returned orders reuse the
 * same nested DetailsData, PartnerData, Client, Payment and Delivery types.
 */
using System.Collections.Generic;

/// <summary>
/// RecordCount and Products are set independently, and nothing here keeps RecordCount equal to
/// Products.Count. Products stays null until assigned, so check it for null before reading it.
/// </summary>
public class GetRecommedProductReposneData
{
    public GetRecommedProductReposneData()
    {
    }

    public int RecordCount { get ; set ; }
    public List<ServiceResponseProductData> Products { get; set; }
}

/// <summary>
/// One product record with its prices, images, 3D models and display flags. The nullable members
/// AreaSizeSquareMeters, DefaultCrossedPrice and ClientMenuID can tell "not supplied" apart from
/// zero. Plain ints such as DefaultFinallyPrice read 0 either way when absent.
/// </summary>
public class GetRecommedProducts
{
    public GetRecommedProducts()
    {
    }

    public int DraftID { get; set; }
    public int ID { get; set; }
    public int RemoteERPStock { get; set; }
    public int CategoryID { get; set; }
    public int ProductCompanyID { get; set; }
    public bool CanSell { get; set; }
    public string CanSellTootips { get; set; }
    public string Name { get; set; }
    public string BrandName { get; set; }
    public int BrandID { get; set; }
    public string SeriesName { get; set; }
    public int SeriesID { get; set; }
    public string ImageURL { get; set; }
    public string SmallImageURL { get; set; }
    public string MiddleImageURL { get; set; }
    public string Style { get; set; }
    public string Meterial { get; set; }
    public bool IsMaterial { get; set; }
    /// <summary>
    /// Unlike the nullable double DefaultCrossedPrice, this is an int and holds whole numbers only,
    /// so a value such as 12.5 cannot be stored here.
    /// </summary>
    public int DefaultFinallyPrice { get; set; }
    public int DefaultPriceID { get; set; }
    public string PinhuaModelType { get; set; }
    public int MyCategoryID { get; set; }
    public string ProductHtml { get; set; }
    public string ButtonImageUrl { get; set; }
    public int? AreaSizeSquareMeters { get; set; }
    public bool CanUseIn3D { get; set; }
    public string PublishDate { get; set; }
    public bool CanShow { get; set; }
    public string CanShowTootips { get; set; }
    public int ModelQCStatus { get; set; }
    public bool IsCustomerFavorite { get; set; }
    public double? DefaultCrossedPrice { get; set; }
    public string Title { get; set; }
    public int? ClientMenuID { get; set; }
    public string MeterialDescription { get; set; }
    public string DefaultSpecification { get; set; }
    public bool IsMiniVersion { get; set; }
    public string Unit { get; set; }
    /// <summary>
    /// The three model dimensions are separate ints with no unit or range enforced, and each reads
    /// 0 when absent.
    /// </summary>
    public int ModelLength { get; set; }
    public int ModelWidth { get; set; }
    public int ModelHeight { get; set; }
    /// <summary>
    /// Both lists stay null until assigned, so a consumer that iterates them must handle null and
    /// empty alike.
    /// </summary>
    public List<GetRecommedProductModels> Models { get; set; }
    public List<GetRecommedProductImages> ProductImages { get; set; }

    /// <summary>
    /// The values carry no names, so a consumer can tell them apart only by their position in the
    /// list.
    /// </summary>
    public List<double> ProductExtraFileds { get; set; }
}

/// <summary>
/// Width and Height are kept apart from ProductLength, ProductWidth and ProductHeight, and the 3D
/// file URL is paired with its size in bytes.
/// </summary>
public class GetRecommedProductModels
{
    public GetRecommedProductModels()
    {
    }

    public int ID { get; set; }
    public int ModelID { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public string PlanformUrl { get; set; }
    public int ProductLength { get; set; }
    public int ProductWidth { get; set; }
    public int ProductHeight { get; set; }
    public string U3DFileUrl { get; set; }
    /// <summary>
    /// An int size caps at 2,147,483,647 bytes, so any larger file size cannot be represented here.
    /// </summary>
    public int U3DFileSizeByte { get; set; }
}

/// <summary>
/// Six URL fields each have their own int byte-size field beside them, plus a Wrapper string. Each
/// pair must be read together, and any size can exceed no more than int.MaxValue.
/// </summary>
public class GetRecommedProductModelsTexures
{
    public GetRecommedProductModelsTexures()
    {
    }

    public int ID { get; set; }
    public int ModelID { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public string ImageU3DUrl { get; set; }
    public int ImageU3DFileSizeByte { get; set; }
    public string SmallImageU3DUrl { get; set; }
    public int SmallImageU3DFileSizeByte { get; set; }
    public string NormalU3DUrl { get; set; }
    public int NormalU3DFileSizeByte { get; set; }
    public string AroundCornerU3DUrl { get; set; }
    public int AroundCornerU3DSizeByte { get; set; }
    public string ImageUrl { get; set; }
    public int ImageFileSizeByte { get; set; }
    public string SmallImageUrl { get; set; }
    public int SmallImageFileSizeByte { get; set; }
    public string Wrapper { get; set; }
}

/// <summary>
/// Pairs a Code with a shader URL and that shader's size in bytes.
/// </summary>
public class GetRecommedProductModelsSubGroups
{
    public GetRecommedProductModelsSubGroups()
    {
    }

    public int ID { get; set; }
    public int ModelID { get; set; }
    public string Code { get; set; }
    public string ShaderUrl { get; set; }
    public int ShaderFileSizeByte { get; set; }
}

/// <summary>
/// Nothing enforces exactly one isMainPhoto per list, so code that picks the main image must cope
/// with none or several flagged.
/// </summary>
public class GetRecommedProductImages
{
    public GetRecommedProductImages()
    {
    }

    public int ID { get; set; }
    public int ProductDraftID { get; set; }
    public string ImageUrl { get; set; }
    public string SmallImageUrl { get; set; }
    public bool isMainPhoto { get; set; }
}
/// <summary>
/// Members are Pascal case, while DelFavoriteRequestData uses lower camel case. A serializer that
/// writes member names as declared therefore emits ObjectID here and objectID there.
/// </summary>
public class CustomerAddFavoriteRequestData
{
    public CustomerAddFavoriteRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int Type { get; set; }
    public int ObjectID { get; set; }
}

/// <summary>
/// Renaming these lower camel case properties changes any name-based serialized form, so keep their
/// casing as written.
/// </summary>
public class DelFavoriteRequestData
{
    public DelFavoriteRequestData()
    {
    }

    public int objectID { get; set; }
    public int objectType { get; set; }
    public int customerID { get; set; }
}

/// <summary>
/// Both members start null. ActionResult reports the outcome as the strings Result and Message
/// rather than as a bool.
/// </summary>
public class DelFavoriteResponeData
{
    public DelFavoriteResponeData()
    {
    }

    public List<DelResutInfoData> resultInfo { get; set; }
    public DelFavoriteActionResultData ActionResult { get; set; }
}

/// <summary>
/// One entry of a count per Type, with TypeName carried alongside as text.
/// </summary>
public class DelResutInfoData
{
    public DelResutInfoData()
    {
    }
    public int ID { get; set; }
    public int count { get; set; }
    public int Type { get; set; }
    public string TypeName { get; set; }
}

public class DelFavoriteActionResultData
{
    public DelFavoriteActionResultData()
    {
    }

    public string Result { get; set; }
    public string Message { get; set; }
}
/// <summary>
/// Request body that identifies the customer and client OS for a fee lookup.
/// </summary>
public class GetRenderFeesRequestData
{
    public GetRenderFeesRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int ClientOSType { get; set; }
}
/// <summary>
/// Result lists one price per ImageType. Price is a double, so fractional fees are kept.
/// </summary>
public class GetRenderFeeReponseResultData : defaultData
{
    public GetRenderFeeReponseResultData() 
    {
    }

    public List<GetRenderFeeImageTypeData> Result { get; set; }
}

public class GetRenderFeeImageTypeData
{
    public GetRenderFeeImageTypeData()
    {
    }
    public int ImageType { get; set; }
    public double Price { get; set; }
}
/// <summary>
/// RoomStyle and RoomType share the element type RoomStyleAndTypeData and differ only in the name
/// of their list property.
/// </summary>
public class RoomStyle
{
    public RoomStyle()
    {
    }
    
    public List<RoomStyleAndTypeData> RoomStyles { get; set; }
}

/// <summary>
/// Sort is a plain int, and ordering by it is left to the consumer. Nothing here prevents two
/// entries with the same Sort or Code.
/// </summary>
public class RoomStyleAndTypeData
{
    public RoomStyleAndTypeData()
    {
    }

    public int ID { get; set; }
    public int Code { get; set; }
    public string Name { get; set; }
    public int SolutionRangeType { get; set; }
    public int Sort { get; set; }
}

public class RoomType
{
    public RoomType()
    {
    }
    
    public List<RoomStyleAndTypeData> RoomTypes { get; set; }
}
/// <summary>
/// Both lists hold the same LightTypeData shape, and either may be null independently of the other.
/// </summary>
public class LightTypeList
{
    public LightTypeList()
    {
    }
    
    public List<LightTypeData> SheDengList { get; set; }
    public List<LightTypeData> MianGuangList { get; set; }
}

/// <summary>
/// Nothing checks that DefaultLight lies between LightMinValue and LightMaxValue, or that
/// DefaultColor appears in Colors. ShowInLIst is an int, not a bool.
/// </summary>
public class LightTypeData
{
    public LightTypeData()
    {
    }

    public int ShowInLIst { get; set; }
    public string LightType { get; set; }
    public string Name { get; set; }
    public int DefaultLight { get; set; }
    public string intensityType { get; set; }
    public int LightMaxValue { get; set; }
    public int LightMinValue { get; set; }
    public List<LightBrightNess> Brightness { get; set; }
    public string DefaultColor { get; set; }
    public List<string> Colors { get; set; }
}
/// <summary>
/// A named brightness preset with its numeric level.
/// </summary>
public class LightBrightNess
{
    public LightBrightNess()
    {
    }

    public string Name { get; set; }
    public int Number { get; set; }
}


/// <summary>
/// Wraps the list of colour nodes. TempList is null until assigned.
/// </summary>
public class ColorTemList
{
    public ColorTemList()
    {
    }
    
    public List<ColorTempNode> TempList { get; set; }
}

/// <summary>
/// R, G and B are unbounded ints, so values outside any colour-channel range are accepted as given.
/// </summary>
public class ColorTempNode
{
    public ColorTempNode()
    {
    }

    public int Knum { get; set; }
    public int R { get; set; }
    public int G { get; set; }
    public int B { get; set; }
}
/// <summary>
/// Carries the same PhoneNumber and AppID fields as SendPhoneRequestData, plus the licence, device
/// and verification fields. All string members default to null.
/// </summary>
public class BindLicenseRequestData
{
    public  BindLicenseRequestData()
    {
    }

    public string  PhoneNumber { get; set; }
    public string LicenseCode { get; set; }
    public string  DeviceID { get; set; }
    public string VerifyCode { get; set; }
    public int DeviceType { get; set; }
    public int AppID { get; set; }
}
/// <summary>
/// Result here is typed as DeviceAutoLoginResponseResultData rather than as a class of its own.
/// </summary>
public class BindLicenseReponseReultData : defaultData
{
    public BindLicenseReponseReultData() 
    {
    }
    public DeviceAutoLoginResponseResultData Result { get; set; }
}

public class SendPhoneRequestData
{
    public SendPhoneRequestData()
    {
    }

    public string PhoneNumber { get; set; }
    public int AppID { get; set; }
}

public class SendPhoneReponseResultData : defaultData
{
    public SendPhoneReponseResultData()
    {
    }

    public SendPhoneCodeReponseData Result { get; set; }
}
/// <summary>
/// IsFake and VerificationCode arrive together in one result object.
/// </summary>
public class SendPhoneCodeReponseData
{
    public SendPhoneCodeReponseData()
    {
    }

    public bool IsFake { get; set; }
    public string VerificationCode { get; set; }
}
/// <summary>
/// Holds both ClientOSType and a separate nullable OSType. OSType can be left null while
/// ClientOSType always serializes, even as 0.
/// </summary>
public class GetUpgradeFeeConfsRequestData
{
    public GetUpgradeFeeConfsRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int ClientOSType { get; set; }
    public int DeviceType { get; set; }
    public bool ReturnNotOnlyOneYear { get; set; }
    public int? OSType { get; set; }
}
public class GetUpgradeFeeConfsReponseResultData : defaultData
{
    public GetUpgradeFeeConfsReponseResultData() 
    {
    }
    public List<GetUpgradeFeeConfsReponseData> Result { get; set; }
}

/// <summary>
/// FeeAmount is a double and FreeRenderAmount an int. Promotions may be null or empty.
/// </summary>
public class GetUpgradeFeeConfsReponseData
{
    public GetUpgradeFeeConfsReponseData()
    {
    }

    public string Title { get; set; }
    public int PeriodType { get; set; }
    public string TitleImageUrl { get; set; }
    public int FreeRenderAmount { get; set; }
    public double FeeAmount { get; set; }
    public int DeviceType { get; set; }
    public List<GetUpgradeFeeConfsPromotions> Promotions { get; set; }
}

/// <summary>
/// A null MemberShipCountDay is distinct from 0 days.
/// </summary>
public class GetUpgradeFeeConfsPromotions
{
    public GetUpgradeFeeConfsPromotions()
    {
    }

    public int DeviceType { get; set; }
    public bool IsSamePeriodAsFeeConf { get; set; }
    public int? MemberShipCountDay { get; set; }
}
/// <summary>
/// Request body for the QC URL call; it carries a PeriodType with the same name as the one on
/// GetUpgradeFeeConfsReponseData.
/// </summary>
public class MemberShipGetQCUrlRequestData
{
    public MemberShipGetQCUrlRequestData()
    {
    }

    public int CustomerID { get; set; }
    public string LicenseCode { get; set; }
    public int PeriodType { get; set; }
    public int ClientOSType { get; set; }
    public int DeviceType { get; set; }
}
public class MemberShipGetQCUrlReponseResultData : defaultData
{
    public MemberShipGetQCUrlReponseResultData() 
    {
    }
    public MemberShipGetQCUrlReponseData Result { get; set; }
}
/// <summary>
/// Three separate URLs are returned, and each may be null independently.
/// </summary>
public class MemberShipGetQCUrlReponseData
{
    public MemberShipGetQCUrlReponseData()
    {
    }

    public string QCUrl { get; set; }
    public string ProcessQueryUrl { get; set; }
    public string ProcessManualQueryUrl { get; set; }
}
/// <summary>
/// Does not derive from defaultData and reports success through its own IsSuccess and ErrorMessage.
/// JsonResult is a typed object, not raw text.
/// </summary>
public class QCReponseResultData
{
    public QCReponseResultData()
    {
    }

    public bool IsSuccess { get; set; }
    public string ErrorMessage { get; set; }
    public QCReponseData JsonResult { get; set; }
}

public class QCReponseData
{
    public QCReponseData()
    {
    }

    public int Status { get; set; }
    public string StatusDescription { get; set; }
    public TransResultData TransResult { get; set; }
}

/// <summary>
/// PaidTime and MemberShipExpriedOn are strings, so any date parsing is left to callers.
/// RenderCoinAccountBalance is a double.
/// </summary>
public class TransResultData
{
    public TransResultData()
    {
    }

    public int OrderID { get; set; }
    public string PaidTime { get; set; }
    public string MemberShipExpriedOn { get; set; }
    public double RenderCoinAccountBalance { get; set; }
    public string PaymentVendor { get; set; }
    public string PaymentVendorTransRef { get; set; }
}
/// <summary>
/// InputJson is a plain string, so this class neither parses nor checks the JSON it carries. The
/// GUID members are also unchecked strings.
/// </summary>
public class SubmitRenderRequestData
{
    public SubmitRenderRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int ExportImageType { get; set; }
    public int ExportImageResolutionID { get; set; }
    public string InputJson { get; set; }
    public string SolutionGUID { get; set; }
    public string RoomGUID { get; set; }
    public string ImageGUID { get; set; }
    public int ClientOSType { get; set; }
}
public class SubmitRenderReponseResultData : defaultData
{
    public SubmitRenderReponseResultData() 
    {
    }
    public SubmitRenderReponseData Result { get; set; }
}
/// <summary>
/// Both counts default to 0 when absent from the response.
/// </summary>
public class SubmitRenderReponseData
{
    public SubmitRenderReponseData()
    {
    }

    public int PendingProejectsCount { get; set; }
    public int RenderTaskID { get; set; }
}
/// <summary>
/// RenderProjectIDList is null until assigned, which differs from an empty list if the request is
/// serialized.
/// </summary>
public class GetRenderProejctStatusRequestData
{
    public GetRenderProejctStatusRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int ClientOSType { get; set; }
    public List<int> RenderProjectIDList { get; set; }
}
public class GetRenderProejctStatusReponseResultData : defaultData
{
    public GetRenderProejctStatusReponseResultData() 
    {
    }
    public List<GetRenderProejctStatusReponseData> Result { get; set; }
}
/// <summary>
/// Progress is an int with no range enforced. RenderCompleted and MaxStartTime are strings left for
/// callers to parse.
/// </summary>
public class GetRenderProejctStatusReponseData
{
    public GetRenderProejctStatusReponseData()
    {
    }

    public int ID { get; set; }
    public int Status { get; set; }
    public string RenderCompleted { get; set; }
    public string ExportImageUrl { get; set; }
    public string ExportSmallImageUrl { get; set; }
    public string ErrorMessage { get; set; }
    public int Progress { get; set; }
    public string MaxStartTime { get; set; }
    public int ExportImageType { get; set; }
    public string PanoUrl { get; set; }
}
/// <summary>
/// These three classes use public fields marked System.Serializable rather than properties, forming
/// a tree of provinces, cities and area names. For example, inforList[0].city[1].area[2] is the
/// third area of the second city of the first province.
/// </summary>
[System.Serializable]
public class ProviceList
{
    public List<Province> inforList;
}


/// <summary>
/// area is a list of plain names. An empty list and a null list are distinct states.
/// </summary>
[System.Serializable]
public class City
{
    public string name;
    public List<string> area;
}

/// <summary>
/// Provinces and cities are identified here only by name. Delivery uses int ProvienceID and CityID,
/// so no shared key links the two.
/// </summary>
[System.Serializable]
public class Province
{
    public string name;
    public List<City> city;
}
/// <summary>
/// Request body for the introduction lookup, identifying the customer and client OS.
/// </summary>
public class GetIntroductionRequestData 
{
    public GetIntroductionRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int ClientOSType { get; set; }
}
public class GetIntroductionReponseData : defaultData
{
    public GetIntroductionReponseData() 
    {
    }

    public GetIntroductionReponseResultData Result { get; set; }
}
/// <summary>
/// Folders may be null even when IsEnableIntroduction is true, since the two members are set
/// independently.
/// </summary>
public class GetIntroductionReponseResultData
{
    public GetIntroductionReponseResultData()
    {
    }

    public bool IsEnableIntroduction { get; set; }
    public string IntroductionTitle { get; set; }
    public List<GetIntroductionFolders> Folders { get; set; }
}

/// <summary>
/// A null ParentFolderID is distinct from a parent ID of 0. SubFolders holds only strings, while
/// Files holds full FoldersInFiles records.
/// </summary>
public class GetIntroductionFolders
{
    public GetIntroductionFolders()
    {
    }

    public int ID { get; set; }
    public string Name { get; set; }
    public int? ParentFolderID { get; set; }
    public string ParentFolderName { get; set; }
    public int Sequence { get; set; }
    public bool IsJustForImage { get; set; }
    public List<string> SubFolders { get; set; }
    public List<FoldersInFiles> Files { get; set; }
}

/// <summary>
/// FolderID and IsJustForImage repeat values that also appear on GetIntroductionFolders, and
/// nothing here keeps them in step with the folder that lists this file.
/// </summary>
public class FoldersInFiles
{
    public FoldersInFiles()
    {
    }

    public int ID { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// 类型：1：图片，2：文档，3：视频
    /// </summary>
    public int Type { get; set; }
    public string FileTypeDesc { get; set; }
    public int FolderID { get; set; }
    public bool IsJustForImage { get; set; }
    public string Url { get; set; }
}

/// <summary>
/// Pairs a customer with the single reminder being marked.
/// </summary>
public class ReadReminderRequestData
{
    public ReadReminderRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int ReminderID { get; set; }
}
/// <summary>
/// Identifies customer, device type and app for the abort URL request.
/// </summary>
public class GetDeviceAbortUrlRequsestData
{
    public GetDeviceAbortUrlRequsestData()
    {
    }

    public int CustomerID { get; set; }
    public int DeviceType { get; set; }
    public int AppID { get; set; }
}
public class CheckVersionReposneData : defaultData
{
    public CheckVersionReposneData() 
    {
    }
    public CheckVersionReposneResultData Result { get; set; }
}
/// <summary>
/// LatestAppVersionInfo can be null, so read it only after checking both HasFound and null.
/// </summary>
public class CheckVersionReposneResultData
{
    public CheckVersionReposneResultData()
    {
    }

    public bool HasFound { get; set; }
    public CheckVersionReposneResultInfoData LatestAppVersionInfo { get; set; }
}

/// <summary>
/// InternalVersion is an int and orders numerically, so 10 ranks above 9. An ordinal comparison of
/// the string Version would place "10" before "9".
/// </summary>
public class CheckVersionReposneResultInfoData
{
    public CheckVersionReposneResultInfoData()
    {
    }
    
    public string AppName { get; set; }
    public string AppId { get; set; }
    public bool IsFocedUpgrade { get; set; }
    public string Version { get; set; }
    public string Introduction { get; set; }
    public string DownloadUrl { get; set; }
    public int InternalVersion { get; set; }
}
/// <summary>
/// CustomerID is nullable, so a version check can be sent without any customer.
/// </summary>
public class CheckVersionRequestData
{
    public CheckVersionRequestData()
    {
    }

    public string AppId { get; set; }
    public int AppInternalVersion { get; set; }
    public int ClientType { get; set; }
    public int? CustomerID { get; set; }
}
/// <summary>
/// ClientMenuID is nullable and can be omitted, while PurposeType and ClientOSType always carry a
/// value, 0 if unset.
/// </summary>
public class CategoryMetaRequestData
{
    public CategoryMetaRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int PurposeType { get; set; }
    public int ClientOSType { get; set; }
    public int? ClientMenuID { get; set; }

}
public class CategoryMetaReponseData : defaultData
{
    public CategoryMetaReponseData() 
    {
    }
    public CategoryMetaReponseResultData Result { get; set; }
}
/// <summary>
/// Six of the seven lists are keyed per entry by CategoryID, and BrandSequences is keyed by Name. A
/// lookup matches on these keys, and nothing here prevents duplicate keys.
/// </summary>
public class CategoryMetaReponseResultData
{
    public CategoryMetaReponseResultData()
    {
    }
    
    public List<BrandSeriesData> BrandSeries { get; set; }
    public List<BrandNamesData> BrandNames { get; set; }
    public List<StylesData> Styles { get; set; }
    public List<MaterialsData> Materials { get; set; }
    public List<PriceRangsData> PriceRangs { get; set; }
    public List<ProductExtraDataData> ProductExtraData { get; set; }
    public List<BrandSequencesData> BrandSequences { get; set; }
}
/// <summary>
/// Nests brands under a category and series under each brand.
/// </summary>
public class BrandSeriesData
{
    public BrandSeriesData()
    {
    }

    public int CategoryID { get; set; }
    public List<BrandsData> Brands { get; set; }
}
/// <summary>
/// Sequence is a plain int, and sorting brands or their Series by it is left to the consumer.
/// </summary>
public class BrandsData
{
    public BrandsData()
    {
    }

    public int ID { get; set; }
    public string Name { get; set; }
    public int Sequence { get; set; }
    public List<SeriseData> Series { get; set; }
}
/// <summary>
/// A series ID and name with its own Sequence, which is independent of the brand's Sequence.
/// </summary>
public class SeriseData
{
    public SeriseData()
    {
    }

    public int ID { get; set; }
    public string Name { get; set; }
    public int Sequence { get; set; }
}
/// <summary>
/// BrandNamesData, StylesData and MaterialsData share one shape: a CategoryID with a list of name
/// strings.
/// </summary>
public class BrandNamesData
{
    public BrandNamesData()
    {
    }

    public int CategoryID { get; set; }
    public List<string> Names { get; set; }
}
public class StylesData
{
    public StylesData()
    {
    }

    public int CategoryID { get; set; }
    public List<string> Names { get; set; }
}
public class MaterialsData
{
    public MaterialsData()
    {
    }

    public int CategoryID { get; set; }
    public List<string> Names { get; set; }
}
/// <summary>
/// Groups price ranges for one category. Each child repeats the category in _CategoryID.
/// </summary>
public class PriceRangsData
{
    public PriceRangsData()
    {
    }

    public int CategoryID { get; set; }
    public List<PriceRangesChildData> PriceRanges { get; set; }
}
/// <summary>
/// Either bound may be null, so a consumer must handle a range with one bound or none rather than
/// read the missing bound as zero.
/// </summary>
public class PriceRangesChildData
{
    public PriceRangesChildData()
    {
    }

    public int _CategoryID { get; set; }
    public string Description { get; set; }
    public double? FromPrice { get; set; }
    public double? ToPrice { get; set; }
}
public class ProductExtraDataData
{
    public ProductExtraDataData()
    {
    }

    public int CategoryID { get; set; }
    public List<ProductExtraDatasData> ExtraDatas { get; set; }
}
/// <summary>
/// ConfID keys a described option, and Values lists the allowed choices as strings.
/// </summary>
public class ProductExtraDatasData
{
    public ProductExtraDatasData()
    {
    }

    public int ConfID { get; set; }
    public string Description { get; set; }
    public List<string> Values { get; set; }
}
/// <summary>
/// Orders brands by Name rather than by ID.
/// </summary>
public class BrandSequencesData
{
    public BrandSequencesData()
    {
    }

    public string Name { get; set; }
    public int Sequence { get; set; }
}
/// <summary>
/// Carries the customer and the target range type as ints.
/// </summary>
public class RangeTypeRequestData
{
    public RangeTypeRequestData()
    {
    }

    public int CustomerID { get; set; }
    public int ToRangeType { get; set; }
}
/// <summary>
/// Holds only the customer ID, under the member name CutomerID.
/// </summary>
public class AIRoomTypeRequestData
{
    public AIRoomTypeRequestData()
    {
    }
    
    public int CutomerID { get; set; }
}
public class AIRoomTypeReponseResultData : defaultAddData
{
    public AIRoomTypeReponseResultData() 
    {
    }

    public List<AIRoomTypeReponseListData> Result { get; set; }
}
/// <summary>
/// Each entry pairs a RoomType code with its description.
/// </summary>
public class AIRoomTypeReponseListData
{
    public AIRoomTypeReponseListData()
    {
    }

    public int RoomType { get; set; }
    public string Description { get; set; }
}
/// <summary>
/// Inherits every QuotationBasicData member and adds only Version, CoverImageKey and
/// IsSendingFinanceAuditing, so changes to the base class reach this request too.
/// </summary>
public class SaveQuotationOrder2VReqeustData : QuotationBasicData
{
    public SaveQuotationOrder2VReqeustData()
    {
    }

    public int Version { get; set; }
    public string CoverImageKey { get; set; }
    public bool IsSendingFinanceAuditing { get; set; }
}

/// <summary>
/// Shared shape of a quotation. Totals and discount are nullable doubles, and nothing here computes
/// FinalTotalAmount from FormulaTotalAmount and PriceDiscount.
/// </summary>
public class QuotationBasicData
{
    public QuotationBasicData()
    {
    }

    public PartnerData PartnerData { get; set; }
    public Client Client { get; set; }
    public Payment Payment { get; set; }
    public Delivery Delivery { get; set; }
    public List<DetailsData> Details { get; set; }
    public int CustomerID { get; set; }
    public string GUID { get; set; }
    public double? FormulaTotalAmount { get; set; }
    public double? PriceDiscount { get; set; }
    public double? FinalTotalAmount { get; set; }
    public int ProductTotalCount { get; set; }
    public string CreatedTime { get; set; }
    public string Note { get; set; }
    public double? TotalOriginalAmount { get; set; }
    /// <summary>
    /// An int, so only whole percentages fit; 12.5 cannot be stored.
    /// </summary>
    public int DepositPercent { get; set; }
}

public class PartnerData
{
    public PartnerData()
    {
    }

    public string ProjectCode { get; set; }
    public string TypeDescription { get; set; }
    public string LevelDescription { get; set; }
}

public class Client
{
    public Client()
    {
    }

    /// <summary>
    /// Client identity rides in the GUID string, with contact details kept as free text.
    /// </summary>
    public string AttachmentKey { get; set; }
    public string GUID { get; set; }
    public string Name { get; set; }
    public string ContactName { get; set; }
    public string ContactPhoneNumber { get; set; }
    public string Category { get; set; }
    public string AttributeValue { get; set; }
}

public class Payment
{
    public Payment()
    {
    }

    public string MethodDescription { get; set; }
    public string PayerTypeDescription { get; set; }
    /// <summary>
    /// 付款条件
    /// </summary>
    public string PaymentTermsCode { get; set; }
    /// <summary>
    /// 付款条件
    /// </summary>
    public string PaymentTermsDescription { get; set; }
}

/// <summary>
/// Locates the address by country code and name plus int province and city IDs. DeliveryTimeDay is
/// an int day count.
/// </summary>
public class Delivery
{
    public Delivery()
    {
    }
    public string CountryName { get; set; }
    public string CountryCode { get; set; }
    public int ProvienceID { get; set; }
    public int CityID { get; set; }
    public string Address { get; set; }
    public int DeliveryTimeDay { get; set; }
    public string PackageTypeDescription { get; set; }
}

/// <summary>
/// One quotation line. Price, ModifiedPrice and the nullable FormulaModifiledAmount are kept side
/// by side, and none is derived from another here.
/// </summary>
public class DetailsData
{
    public DetailsData()
    {
    }

    public string ImageKey { get; set; }
    public string ProductImageLocalPath { get; set; }
    public int ProductAddedType { get; set; }
    public string RoomGUID { get; set; }
    public string SolutionGUID { get; set; }
    public bool IsCustomizedImage { get; set; }
    public int PriceID { get; set; }
    public int ProductID { get; set; }
    public string ProductName { get; set; }
    public string ProductSpecification { get; set; }
    public string ProductMaterialDescription { get; set; }
    public string ProductUnit { get; set; }
    public int ProductCount { get; set; }
    public double Price { get; set; }
    public double ModifiedPrice { get; set; }
    public double? FormulaModifiledAmount { get; set; }
    public bool IsFree { get; set; }
    public string ProductImageUrl { get; set; }    
    public string RoomName { get; set; }
    public int Sort { get; set; }
    public int DisplayCategoryID { get; set; }
    public double? PriceDiscount { get; set; }
}

/// <summary>
/// Groups detail lines under a display category. TotalProductCount and TotalAmount are stored
/// values, not sums computed from Details.
/// </summary>
public class DisplayCategoriesData
{
    public DisplayCategoriesData()
    {
    }
    public bool IsFree { get; set; }
    public bool IsFromBuyCar { get; set; }
    public int ID { get; set; }
    public string Name { get; set; }
    public int TotalProductCount { get; set; }
    public int TotalAmount { get; set; }
    public List<DetailsData> Details { get; set; }
}

/// <summary>
/// Seller contact and company names attached to an order by OrderID.
/// </summary>
public class Seller
{
    public Seller()
    {
    }

    public int OrderID { get; set; }
    public string Nickname { get; set; }
    public string PartnerCode { get; set; }
    public string CompanyName { get; set; }
    public string DistributorCompanyName { get; set; }
    public string SellerPhoneNumber { get; set; }
    public string CustomizedCompanyName { get; set; }
}
public class SaveQuotationOrder2VReponseData : defaultAddData
{
    public SaveQuotationOrder2VReponseData()
    {
    }

    public SaveQuotationOrder2VReponseResultData Result { get; set; }
    
}
/// <summary>
/// ResultType is an int, and FailedReason carries the reason as text.
/// </summary>
public class SaveQuotationOrder2VReponseResultData
{
    public SaveQuotationOrder2VReponseResultData()
    {
    }

    public string SaleOrderNumber { get; set; }
    public string RunningNumber { get; set; }
    public int ResultType { get; set; }
    public string FailedReason { get; set; }
}
/// <summary>
/// HasSubmitToFinanceAuditingFlag is a string rather than a bool. PageIndex and PageSize are plain
/// ints with no bounds check.
/// </summary>
public class GetQuotationOrdere2sRequestData
{
    public GetQuotationOrdere2sRequestData()
    {
    }

    public int CustomerID { get; set; }
    public string ClientGUID { get; set; }
    public string  HasSubmitToFinanceAuditingFlag { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
}
public class GetQuotationOrderReponseData : defaultAddData
{
    public GetQuotationOrderReponseData() 
    {
    }
    public GetQuotationOrderReponseResultData Result { get; set; }
   
}
/// <summary>
/// RecordCount is set separately from Orders and is not tied to Orders.Count by anything here.
/// </summary>
public class GetQuotationOrderReponseResultData
{
    public GetQuotationOrderReponseResultData()
    {
    }

    public int RecordCount { get; set; }
    public List<OrdersData> Orders { get; set; }
}

/// <summary>
/// Repeats most QuotationBasicData members without inheriting from it, so changes to one do not
/// carry over to the other. It omits TotalOriginalAmount and adds DisplayCategories and Seller. Its
/// RunningNumber is an int, while the save result returns RunningNumber as a string.
/// </summary>
public class OrdersData
{
    public OrdersData()
    {
    }

    public int ID { get; set; }
    public string CompanyName { get; set; }
    public string CoverImageLocalPath { get; set; }
    /// <summary>
    /// 序列号
    /// </summary>
    public int RunningNumber { get; set; }
    public string SolutionGUID { get; set; }
    public bool IsDeleted { get; set; }
    public PartnerData PartnerData { get; set; }
    public Client Client { get; set; }
    public Payment Payment { get; set; }
    public Delivery Delivery { get; set; }
    public List<DetailsData> Details { get; set; }
    public List<DisplayCategoriesData> DisplayCategories { get; set; }
    public Seller Seller { get; set; }
    public int CustomerID { get; set; }
    public string GUID { get; set; }
    public double? FormulaTotalAmount { get; set; }
    public double? PriceDiscount { get; set; }
    public double? FinalTotalAmount { get; set; }
    public int ProductTotalCount { get; set; }
    public string CreatedTime { get; set; }
    public string Note { get; set; }
    public string CoverImageUrl { get; set; }
    public int DepositPercent { get; set; }
}
/// <summary>
/// Identifies the quotation by GUID and passes ReceivingEmailAddress as an unchecked string.
/// </summary>
public class ExportExcelRequestData
{
    public ExportExcelRequestData()
    {
    }

    public int CustomerID { get; set; }
    public string GUID { get; set; }
    public string ReceivingEmailAddress { get; set; }
    public int ClientOSType { get; set; }
}
/// <summary>
/// Deletes by customer and quotation GUID.
/// </summary>
public class DeleteQuotationOrdeRequest
{
    public DeleteQuotationOrdeRequest()
    {
    }
    public int CustomerID { get; set; }
    public string GUID { get; set; }
}

/// <summary>
/// Pairs an int code with a nested IPData payload; both use lower camel case names.
/// </summary>
public class ReponseResultIPData
{
    public ReponseResultIPData()
    {
    }

    public int code { get; set; }
    public IPData data { get; set; }
}
