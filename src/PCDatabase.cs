/*
 * Writes server reply objects for products, categories, AI rooms, solution images, locations and
 * favourite groups into the local SQLite file under StreamingAssets, and reads a few of them back.
 * Every public method goes through Write or Read, which open a fresh CDataBaseLocal connection for
 * each call and close it afterwards. Write wraps its whole callback in one transaction, so a batch
 * is either stored entirely or not at all. The private static Insert helpers take an already-open
 * db and are shared by the batch product write and the single-list public wrappers.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// PC 端把服务器返回的数据写入本地数据库（与 CSencesController 读取的是同一个文件）
/// </summary>
public class PCDatabase
{
    /// <summary>
    /// Shared instance; the class has no instance fields, so callers can use this one rather than
    /// creating their own.
    /// </summary>
    public static PCDatabase pcDatabase = new PCDatabase();

    /// <summary>
    /// 本地数据库文件
    /// </summary>
    public static string pcDBPath
    {
        // Rebuilt on every read; Write and Read put URI=file: in front of it to form the
        // connection string.
        get { return Application.streamingAssetsPath + "/app.sqlite3"; }
    }

    /// <summary>
    /// 打开数据库，在一个事务中执行，出错时回滚
    /// </summary>
    bool Write(Action<CDataBaseLocal> work)
    {
        // Returns true only if the transaction commits. Any exception from opening, from the work
        // or from the commit is logged and turned into false, and the connection is closed in
        // every case.
        CDataBaseLocal db = new CDataBaseLocal();
        try
        {
            db.OpenDB("URI=file:" + pcDBPath);
            using (SqliteTransaction tran = db.BeginTransaction())
            {
                // If work throws, Commit is skipped and disposing the uncommitted transaction
                // rolls back every statement it ran, so a failed batch leaves the file unchanged.
                work(db);
                tran.Commit();
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("PCDatabase: " + e.Message);
            return false;
        }
        finally
        {
            db.CloseDB();
        }
    }

    /// <summary>
    /// Unlike Write, Read has no transaction and no catch: an exception from opening or from work
    /// reaches the caller, after the finally block has closed the connection.
    /// </summary>
    T Read<T>(Func<CDataBaseLocal, T> work)
    {
        CDataBaseLocal db = new CDataBaseLocal();
        try
        {
            db.OpenDB("URI=file:" + pcDBPath);
            return work(db);
        }
        finally
        {
            db.CloseDB();
        }
    }

    #region 产品
    /// <summary>
    /// 写入产品及其模型、材质、价格和属性；keepExisting 为 true 时已有的产品不覆盖
    /// </summary>
    public bool insertProductByServiceResponseDatas(List<ServiceResponseProductData> products, bool keepExisting)
    {
        // A null list returns false without opening the database; an empty list still runs an
        // empty transaction and returns true.
        if (products == null)
            return false;
        return Write(db =>
        {
            // All products share one transaction, so one failing row also undoes the products
            // already written in this call.
            foreach (ServiceResponseProductData product in products)
            {
                // With keepExisting, a product whose ID is already in the product table is skipped
                // whole, together with its models, prices and images; a non-null Scalar result
                // counts as existing.
                if (product == null || (keepExisting && db.Scalar("SELECT ID FROM product WHERE ID = @p0", product.ID) != null))
                    continue;
                db.Upsert("product", "ID", product);
                // InsertModels is called only for a non-null list; the price helpers check for
                // null themselves.
                if (product.Models != null)
                    InsertModels(db, product.Models, product.ID);
                InsertPrices(db, product.Prices, product.ID);
                InsertPriceDetails(db, product.PriceDetails, product.ID);
                InsertPriceOptions(db, product.PriceOptions, product.ID);
                InsertPriceOptionDetails(db, product.PriceOptionDetails, product.ID);
                // Images are upserted with key column IDID and an extra ProductID column; old
                // images of the product are not deleted first, unlike a model's textures,
                // subgroups and materials.
                if (product.ProductImages != null)
                    foreach (ServiceResponseProductImageData image in product.ProductImages)
                        db.Upsert("product_image", "IDID", image, new Dictionary<string, object> { { "ProductID", product.ID } });
            }
        });
    }

    /// <summary>
    /// 写入一个产品的模型；keepExisting 为 true 时已有的模型不覆盖
    /// </summary>
    public bool insertProductModelByModelsData(List<ServiceResponseProductModelData> models, int productID, bool keepExisting)
    {
        if (models == null)
            return false;
        return Write(db =>
        {
            // Every existence check runs before any model is written, so the filter sees only rows
            // that were stored before this call.
            List<ServiceResponseProductModelData> list = new List<ServiceResponseProductModelData>();
            foreach (ServiceResponseProductModelData model in models)
                if (model != null && !(keepExisting && db.Scalar("SELECT ID FROM product_model WHERE ID = @p0", model.ID) != null))
                    list.Add(model);
            InsertModels(db, list, productID);
        });
    }

    /// <summary>
    /// Each model is written with the given productID, and then its child rows are replaced. A null
    /// child list leaves the stored rows alone, while an empty list deletes them all and writes
    /// none.
    /// </summary>
    static void InsertModels(CDataBaseLocal db, List<ServiceResponseProductModelData> models, int productID)
    {
        foreach (ServiceResponseProductModelData model in models)
        {
            if (model == null)
                continue;
            db.Upsert("product_model", "ID", model, new Dictionary<string, object> { { "ProductID", productID } });
            if (model.Textures != null)
            {
                db.Execute("DELETE FROM model_texture WHERE ModelID = @p0", model.ID);
                foreach (ServiceResponseProductModelTextureData texture in model.Textures)
                {
                    if (texture == null)
                        continue;
                    Dictionary<string, object> extra = new Dictionary<string, object> { { "ModelID", model.ID }, { "ProductID", productID } };
                    // The wrapper's four fields are flattened into extra columns of the texture
                    // row; without a wrapper, this call does not set those columns.
                    if (texture.Wrapper != null)
                    {
                        extra["WrapperUrl"] = texture.Wrapper.ImageUrl;
                        extra["WrapperFileSizeByte"] = texture.Wrapper.ImageFileSizeByte;
                        extra["SmallWrapperUrl"] = texture.Wrapper.SmallImageUrl;
                        extra["SmallWrapperFileSizeByte"] = texture.Wrapper.SmallImageFileSizeByte;
                    }
                    db.Upsert("model_texture", "ID", texture, extra);
                }
            }
            if (model.SubGroups != null)
            {
                db.Execute("DELETE FROM model_subgroup WHERE ModelID = @p0", model.ID);
                foreach (ServiceResponseProductModelSubGroupData group in model.SubGroups)
                    if (group != null)
                        db.Upsert("model_subgroup", "ID", group, new Dictionary<string, object> { { "ModelID", model.ID } });
            }
            if (model.Materials != null)
            {
                db.Execute("DELETE FROM model_material WHERE ModelID = @p0", model.ID);
                foreach (ServiceResponseProductModelMaterialData material in model.Materials)
                    if (material != null)
                        db.Upsert("model_material", "ID", material, new Dictionary<string, object> { { "ModelID", model.ID } });
            }
        }
    }

    /// <summary>
    /// All four price helpers work the same way: a null list is ignored, null entries are skipped,
    /// and each row gets productID as an extra ProductID column, with no delete of old rows first.
    /// </summary>
    static void InsertPrices(CDataBaseLocal db, List<ServiceResponseProductPriceData> prices, int productID)
    {
        if (prices == null)
            return;
        foreach (ServiceResponseProductPriceData price in prices)
            if (price != null)
                db.Upsert("product_price", "ID", price, new Dictionary<string, object> { { "ProductID", productID } });
    }

    static void InsertPriceDetails(CDataBaseLocal db, List<ServiceResponseProductPriceDetailData> details, int productID)
    {
        if (details == null)
            return;
        foreach (ServiceResponseProductPriceDetailData detail in details)
            if (detail != null)
                db.Upsert("price_detail", "ID", detail, new Dictionary<string, object> { { "ProductID", productID } });
    }

    static void InsertPriceOptions(CDataBaseLocal db, List<ServiceResponseProductPriceOptionData> options, int productID)
    {
        if (options == null)
            return;
        foreach (ServiceResponseProductPriceOptionData option in options)
            if (option != null)
                db.Upsert("price_option", "ID", option, new Dictionary<string, object> { { "ProductID", productID } });
    }

    static void InsertPriceOptionDetails(CDataBaseLocal db, List<ServiceResponseProductPriceOptionDetailData> details, int productID)
    {
        if (details == null)
            return;
        foreach (ServiceResponseProductPriceOptionDetailData detail in details)
            if (detail != null)
                db.Upsert("price_option_detail", "ID", detail, new Dictionary<string, object> { { "ProductID", productID } });
    }

    /// <summary>
    /// Each public price wrapper runs its helper in its own transaction and ignores Write's result,
    /// so a failure shows up only in the log.
    /// </summary>
    public void insertProductPricesByData(List<ServiceResponseProductPriceData> prices, int productID)
    {
        Write(db => InsertPrices(db, prices, productID));
    }

    public void insertProductPriceDetailsByData(List<ServiceResponseProductPriceDetailData> details, int productID)
    {
        Write(db => InsertPriceDetails(db, details, productID));
    }

    public void insertProductPriceOptionsByData(List<ServiceResponseProductPriceOptionData> options, int productID)
    {
        Write(db => InsertPriceOptions(db, options, productID));
    }

    public void insertProductPriceOptionDetailsByData(List<ServiceResponseProductPriceOptionDetailData> details, int productID)
    {
        Write(db => InsertPriceOptionDetails(db, details, productID));
    }

    /// <summary>
    /// 本地存储的产品
    /// </summary>
    public List<ServiceResponseProductData> GetProduct(List<int> ids)
    {
        // Runs one query per id, so the results follow the order of ids. A missing id adds
        // nothing, and a repeated id adds its row again. A null ids throws inside Read and reaches
        // the caller.
        return Read(db =>
        {
            List<ServiceResponseProductData> list = new List<ServiceResponseProductData>();
            foreach (int id in ids)
                list.AddRange(db.Query<ServiceResponseProductData>("SELECT * FROM product WHERE ID = @p0", id));
            return list;
        });
    }
    #endregion

    #region 分类
    public void insertProductCategoryByResponseDatas(List<ProductCategoryABCs> categories)
    {
        if (categories == null)
            return;
        Write(db =>
        {
            foreach (ProductCategoryABCs category in categories)
                if (category != null)
                    db.Upsert("product_category", "ID", category);
        });
    }

    /// <summary>
    /// 分类属性（Mark → 分类ID列表），整体替换
    /// </summary>
    public void insertCategoryProperties(List<CategoryConfigResponseDataCategoryConfig> configs)
    {
        if (configs == null)
            return;
        Write(db =>
        {
            // Clearing and refilling happen in one transaction, so a failed insert rolls back to
            // the old rows. A null list returns before this point and keeps the table, while an
            // empty list empties it.
            db.Execute("DELETE FROM category_property");
            foreach (CategoryConfigResponseDataCategoryConfig config in configs)
                if (config != null)
                    db.Upsert("category_property", "ID", config);
        });
    }
    #endregion

    #region 方案、AI、收藏组合
    public void insertAIRooms(List<AIRoomsData> rooms)
    {
        if (rooms == null)
            return;
        Write(db =>
        {
            foreach (AIRoomsData room in rooms)
            {
                // Rooms without a GUID are skipped because GUID is the key column of ai_room.
                if (room == null || string.IsNullOrEmpty(room.GUID))
                    continue;
                // ProductIDs are stored as one comma-joined string: for example, 12, 7 and 30
                // become 12,7,30, and a null list becomes an empty string.
                db.Upsert("ai_room", "GUID", room, new Dictionary<string, object> {
                    { "ProductIDs", room.ProductIDs == null ? string.Empty : string.Join(",", room.ProductIDs.ToArray()) },
                    { "AIHouseJsonURL", room.JsonFilePath } });
            }
        });
    }

    /// <summary>
    /// 方案的图片（已在服务器上）
    /// </summary>
    public void insertD3ProductScreenshotRelationshipDto(List<BuildingImages> images, string solutionGUID)
    {
        if (images == null)
            return;
        Write(db =>
        {
            foreach (BuildingImages image in images)
            {
                if (image == null || string.IsNullOrEmpty(image.GUID))
                    continue;
                // No object is passed, so every column comes from the dictionary.
                // CloudRenderProgress is 100 when an image URL is present and 0 otherwise, a null
                // CloudRenderID is stored as 0, and statusUpload is always 1.
                db.Upsert("house_image", "gUID", null, new Dictionary<string, object> {
                    { "gUID", image.GUID }, { "houseGUID", solutionGUID }, { "RoomGUID", image.RoomGUID }, { "Type", image.Type },
                    { "isMainPhoto", image.IsMainImage }, { "downLoadUrl", image.ImageURL }, { "SmallImageUrl", image.SmallImageURL },
                    { "CloudRenderID", image.CloudRenderID ?? 0 }, { "CloudRenderProgress", string.IsNullOrEmpty(image.ImageURL) ? 0 : 100 },
                    { "statusUpload", 1 } });
            }
        });
    }

    public void InsertLocation(BuildingAddress address)
    {
        // An address without SolutionGUID, the key column, is ignored.
        if (address == null || string.IsNullOrEmpty(address.SolutionGUID))
            return;
        Write(db => db.Upsert("location", "SolutionGUID", address));
    }

    /// <summary>
    /// 收藏成功的组合（groupJson 为 FavoritesGroup 的 JSON）
    /// </summary>
    public void insertFavoriteGroup(FavoriteGroupsResultData relation, string groupJson)
    {
        // A missing GroupGUID, the key column, skips the write; groupJson is stored as given.
        if (relation == null || string.IsNullOrEmpty(relation.GroupGUID))
            return;
        Write(db => db.Upsert("favourite_group", "GUID", null, new Dictionary<string, object> {
            { "GUID", relation.GroupGUID }, { "RelationGUID", relation.RelationGUID }, { "ImageURL", relation.RelationImageUrl }, { "GroupJson", groupJson } }));
    }

    /// <summary>
    /// 是收藏组合时返回其GUID，否则为null
    /// </summary>
    public string GetFavrioutGroupGUID(string guid)
    {
        // Matches the argument against either GUID or RelationGUID but always returns the group's
        // own GUID; as string gives null when no row matches.
        return Read(db => db.Scalar("SELECT GUID FROM favourite_group WHERE GUID = @p0 OR RelationGUID = @p0", guid) as string);
    }

    public void DeleteFavrioutGroupGUID(string guid)
    {
        // Uses the same match as GetFavrioutGroupGUID, so passing a relation GUID also deletes its
        // group row.
        Write(db => db.Execute("DELETE FROM favourite_group WHERE GUID = @p0 OR RelationGUID = @p0", guid));
    }
    #endregion
}
