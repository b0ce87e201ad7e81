-- Local catalogue and design database (app.sqlite3); created by CDataBaseLocal.OpenDB when the file has no tables.
CREATE TABLE IF NOT EXISTS product (ID INTEGER PRIMARY KEY, CategoryID INTEGER, ProductCompanyID INTEGER, Name TEXT, Title TEXT,
  ImageURL TEXT, MiddleImageURL TEXT, SmallImageURL TEXT, ButtonImageUrl TEXT, DefaultFinallyPrice REAL, DefaultCrossedPrice REAL,
  DefaultPriceID INTEGER, PublishDate TEXT, BrandID INTEGER, BrandName TEXT, SeriesID INTEGER, SeriesName TEXT, Meterial TEXT,
  MeterialDescription TEXT, Style TEXT, Unit TEXT, PinhuaModelType TEXT, productCode TEXT, productSizeInfo TEXT, priceDesction TEXT,
  isShowVipFag INTEGER, AreaSizeSquareMeters REAL, CanUseIn3D INTEGER, CanSell INTEGER, CanSellTootips TEXT, CanShow INTEGER,
  IsMiniVersion INTEGER, IsMaterial INTEGER, IsMoreMaterial INTEGER, ModelQCStatus INTEGER, RenderCanPassLight INTEGER,
  ModelLength INTEGER, ModelWidth INTEGER, ModelHeight INTEGER, Length INTEGER, Width INTEGER, Height INTEGER, CategoryCName TEXT,
  LoadStatus INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS product_model (ID INTEGER PRIMARY KEY, ProductID INTEGER, Length INTEGER, Width INTEGER, Height INTEGER,
  ProductLength INTEGER, ProductWidth INTEGER, ProductHeight INTEGER, U3DFileUrl TEXT, U3DFileSizeByte INTEGER, PlanformUrl TEXT,
  LoadStatus INTEGER DEFAULT 0);
CREATE INDEX IF NOT EXISTS product_model_product ON product_model (ProductID);
CREATE TABLE IF NOT EXISTS model_material (ID INTEGER PRIMARY KEY, ModelID INTEGER, Name TEXT, ModelTextureID INTEGER, RGBAColor TEXT);
CREATE TABLE IF NOT EXISTS model_subgroup (ID INTEGER PRIMARY KEY, ModelID INTEGER, Code TEXT, ShaderUrl TEXT, ShaderFileSizeByte INTEGER);
CREATE TABLE IF NOT EXISTS model_texture (ID INTEGER PRIMARY KEY, ModelID INTEGER, ProductID INTEGER, Width INTEGER, Height INTEGER,
  ImageU3DUrl TEXT, ImageU3DFileSizeByte INTEGER, SmallImageU3DUrl TEXT, SmallImageU3DFileSizeByte INTEGER, NormalU3DUrl TEXT,
  NormalU3DFileSizeByte INTEGER, AroundCornerU3DUrl TEXT, AroundCornerU3DSizeByte INTEGER, ImageUrl TEXT, ImageFileSizeByte INTEGER,
  SmallImageUrl TEXT, SmallImageFileSizeByte INTEGER, WrapperUrl TEXT, WrapperFileSizeByte INTEGER, SmallWrapperUrl TEXT,
  SmallWrapperFileSizeByte INTEGER);
CREATE INDEX IF NOT EXISTS model_texture_product ON model_texture (ProductID);
CREATE TABLE IF NOT EXISTS product_price (ID INTEGER PRIMARY KEY, ProductID INTEGER, FinallyPrice REAL, CrossedPrice REAL,
  StockCount INTEGER, ProductCode TEXT, Description TEXT, VolumeCubicMeter REAL, WeightKG REAL, PackageCount INTEGER,
  MaterialDescription TEXT);
CREATE TABLE IF NOT EXISTS price_detail (ID INTEGER PRIMARY KEY, ProductID INTEGER, PriceID INTEGER, PriceOptionID INTEGER,
  PriceOptionDetailID INTEGER, PriceOptoinDetailTitle TEXT);
CREATE TABLE IF NOT EXISTS price_option (ID INTEGER PRIMARY KEY, ProductID INTEGER, DisplayType INTEGER, Title TEXT);
CREATE TABLE IF NOT EXISTS price_option_detail (ID INTEGER PRIMARY KEY, GUID TEXT, PriceOptionID INTEGER, ProductID INTEGER,
  DisplayType INTEGER, BindType INTEGER, TextureID INTEGER, Title TEXT, TitleImageURL TEXT, ChildProductID INTEGER);
CREATE TABLE IF NOT EXISTS product_image (IDID INTEGER PRIMARY KEY, ProductID INTEGER, IDProductDraftID INTEGER, ImageUrl TEXT,
  SmallImageUrl TEXT, IDisMainPhoto INTEGER);
CREATE TABLE IF NOT EXISTS product_store (ID INTEGER PRIMARY KEY AUTOINCREMENT, ProductID INTEGER, Name TEXT, Address TEXT, PhoneNumber TEXT);
CREATE TABLE IF NOT EXISTS relation_product (ProductID INTEGER PRIMARY KEY, RelationProductID INTEGER, ModelID INTEGER,
  TextureMakeUpID INTEGER, PriceID INTEGER);
CREATE TABLE IF NOT EXISTS product_category (ID INTEGER PRIMARY KEY, Value TEXT, Type TEXT, ParentID INTEGER, Sort REAL, Code TEXT);
CREATE TABLE IF NOT EXISTS category_property (ID INTEGER PRIMARY KEY, Mark TEXT, CategoryIDText TEXT);
CREATE TABLE IF NOT EXISTS ai_room (GUID TEXT PRIMARY KEY, StyleID INTEGER, RoomType INTEGER, ProductIDs TEXT, AIHouseJsonURL TEXT,
  ImageFilePath TEXT, SmallImageFilePath TEXT, SolutionJsonUrl TEXT);
CREATE TABLE IF NOT EXISTS house_image (gUID TEXT PRIMARY KEY, id TEXT, houseGUID TEXT, RoomGUID TEXT, Type INTEGER, isMainPhoto INTEGER,
  downLoadUrl TEXT, downLoadAllUrl TEXT, SmallImageUrl TEXT, CreatTime TEXT, statusUpload INTEGER, CloudRenderID INTEGER,
  CloudRenderProgress INTEGER, CloudRenderImageSize INTEGER);
CREATE TABLE IF NOT EXISTS house_layout (ID INTEGER PRIMARY KEY, GUID TEXT UNIQUE, ProductIDs TEXT, DownloadStatus INTEGER DEFAULT 0,
  NeedFixGUID INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS location (SolutionGUID TEXT PRIMARY KEY, Province TEXT, City TEXT, County TEXT, HouseType TEXT, CommunityName TEXT);
CREATE TABLE IF NOT EXISTS favourite_group (GUID TEXT PRIMARY KEY, RelationGUID TEXT, ImageURL TEXT, GroupJson TEXT,
  isDownloaded INTEGER DEFAULT 0, allProIsDownloaded INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS user_custom_image (GUID TEXT PRIMARY KEY, ID TEXT, DownloadUrl TEXT);
CREATE TABLE IF NOT EXISTS texture_change_color (GUID TEXT PRIMARY KEY, TextureID INTEGER, Colors TEXT);
CREATE TABLE IF NOT EXISTS material_category (ID INTEGER PRIMARY KEY, Name TEXT, ImageUrl TEXT, CompanyID INTEGER);
CREATE TABLE IF NOT EXISTS material_library (ID INTEGER, Type INTEGER, ListCategoryID INTEGER, CategoryID INTEGER, Name TEXT,
  DiffuseUrl TEXT, DisplayImageUrl TEXT, RGBColor TEXT, DiffuseWidth INTEGER, DiffuseHeight INTEGER, IsCustomerFavorite INTEGER,
  CompanyID INTEGER, Sort INTEGER, PRIMARY KEY (ID, Type, ListCategoryID));
CREATE TABLE IF NOT EXISTS customer (CustomerID INTEGER PRIMARY KEY, CompanyID INTEGER);
CREATE TABLE IF NOT EXISTS log (ID INTEGER PRIMARY KEY AUTOINCREMENT, CallingFileName TEXT, CallingFuncName TEXT, CallingOS TEXT,
  CallingTime TEXT, CallingJson TEXT, CallingParams TEXT, TargetFunName TEXT, TargetOS TEXT, OutputJson TEXT, OutputParams TEXT,
  IsSuccess INTEGER, ErrorMessage TEXT, ErrorType TEXT, CompletedTime TEXT);
