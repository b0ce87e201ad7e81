/*
 * Wraps one SQLite connection and turns rows into the app's product, price, plan and library
 * objects. Every query goes through Command, which binds arguments as @p0, @p1 and so on, and
 * through Rows, which returns each row as a case-insensitive name-to-value map. Map and Conv copy
 * those values into same-named public members by reflection, and ToDb converts values the other
 * way. Product reads fetch products, models, textures and subgroups in separate queries and join
 * them in memory. IDs arrive as strings and are parsed to numbers before binding, and OpenDB must
 * run before any other call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 本地数据库（SQLite）：CSencesController 打开、读取、关闭；PCDatabase 写入
/// </summary>
public class CDataBaseLocal
{
    /// <summary>
    /// Null before OpenDB and after CloseDB; no method checks it, so a query made in either state
    /// fails on a null reference.
    /// </summary>
    private SqliteConnection connection;

    #region 连接
    /// <summary>
    /// 打开数据库（"URI=file:路径"），文件中没有表时按 StreamingAssets/app.sql 建表
    /// </summary>
    public void OpenDB(string connectionString)
    {
        // Closing first lets OpenDB switch to another file without leaving the earlier connection
        // open.
        CloseDB();
        // The prefix "URI=file:" has nine characters, so "URI=file:a/b.db" gives the path
        // "a/b.db".
        string path = connectionString.StartsWith("URI=file:") ? connectionString.Substring(9) : connectionString;
        string dir = Path.GetDirectoryName(path);
        // The folder is created so SQLite can create a missing database file; a bare file name has
        // no folder and skips this.
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        // A plain path gets the prefix added, so both forms open the same file.
        connection = new SqliteConnection(connectionString.StartsWith("URI=file:") ? connectionString : "URI=file:" + path);
        connection.Open();
        // A file with no tables at all, such as one just created, gets its schema by running the
        // app.sql script from StreamingAssets; a file with any table is left as it is.
        if (Convert.ToInt64(Scalar("SELECT count(*) FROM sqlite_master WHERE type = 'table'")) == 0)
            Execute(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "app.sql")));
    }

    public void CloseDB()
    {
        if (connection != null)
        {
            connection.Close();
            connection.Dispose();
            connection = null;
        }
    }

    internal SqliteTransaction BeginTransaction()
    {
        // Callers hold the transaction in a using block, so leaving it without Commit disposes it
        // and rolls the work back.
        return connection.BeginTransaction();
    }
    #endregion

    #region SQL 工具
    SqliteCommand Command(string sql, object[] args)
    {
        SqliteCommand cmd = connection.CreateCommand();
        cmd.CommandText = sql;
        // Argument i is bound as @pi after ToDb, so SQL text refers to arguments only by position:
        // the first is @p0, the second @p1.
        for (int i = 0; i < args.Length; i++)
            cmd.Parameters.Add(new SqliteParameter("@p" + i, ToDb(args[i])));
        return cmd;
    }

    internal int Execute(string sql, params object[] args)
    {
        // Returns the number of affected rows.
        using (SqliteCommand cmd = Command(sql, args))
            return cmd.ExecuteNonQuery();
    }

    internal object Scalar(string sql, params object[] args)
    {
        using (SqliteCommand cmd = Command(sql, args))
        {
            object v = cmd.ExecuteScalar();
            // Both "no row" and a NULL value come back as null, so callers test with == null.
            return v is DBNull ? null : v;
        }
    }

    /// <summary>
    /// 查询结果，每行按列名（不分大小写）取值
    /// </summary>
    internal List<Dictionary<string, object>> Rows(string sql, params object[] args)
    {
        List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        using (SqliteCommand cmd = Command(sql, args))
        using (SqliteDataReader reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                // Case-insensitive keys let a column named ID be read as row["id"]. An alias in
                // the SQL becomes the key, and when two columns share a name the later one
                // overwrites the earlier.
                Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < reader.FieldCount; i++)
                    row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                rows.Add(row);
            }
        }
        return rows;
    }

    internal List<T> Query<T>(string sql, params object[] args) where T : new()
    {
        List<T> list = new List<T>();
        foreach (Dictionary<string, object> row in Rows(sql, args))
            list.Add(Map<T>(row));
        return list;
    }

    /// <summary>
    /// 把一行写进同名的公共属性和字段
    /// </summary>
    internal static T Map<T>(Dictionary<string, object> row) where T : new()
    {
        // Members with no matching column keep the defaults set by T's constructor. Read-only
        // properties and readonly fields are skipped. A value Conv cannot convert makes the whole
        // call throw.
        T item = new T();
        foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (p.CanWrite && row.ContainsKey(p.Name))
                p.SetValue(item, Conv(row[p.Name], p.PropertyType), null);
        }
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!f.IsInitOnly && row.ContainsKey(f.Name))
                f.SetValue(item, Conv(row[f.Name], f.FieldType));
        }
        return item;
    }

    internal static object Conv(object value, Type type)
    {
        // Worked cases: null into int gives 0, while null into int? or string gives null. The text
        // "true" or "1" into bool gives true, and so does the number 2. An empty string into a
        // number gives 0. A number into an enum becomes that enum value.
        Type under = Nullable.GetUnderlyingType(type);
        if (value == null)
            return under != null || !type.IsValueType ? null : Activator.CreateInstance(type);
        if (under != null)
            type = under;
        if (type == typeof(string))
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        if (type == typeof(bool))
            return value is string ? (string)value == "1" || string.Equals((string)value, "true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(value) != 0;
        if (type.IsEnum)
            return Enum.ToObject(type, Convert.ToInt64(value));
        if (type == typeof(DateTime))
            return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        if (value is string && string.IsNullOrEmpty((string)value))
            return Activator.CreateInstance(type);
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    static object ToDb(object value)
    {
        // The reverse of Conv: null becomes DBNull, bool becomes 1 or 0, an enum its number and a
        // DateTime the text "yyyy-MM-dd HH:mm:ss"; anything else goes to SQLite unchanged.
        if (value == null)
            return DBNull.Value;
        if (value is bool)
            return (bool)value ? 1 : 0;
        if (value is Enum)
            return Convert.ToInt64(value);
        if (value is DateTime)
            return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        return value;
    }

    /// <summary>
    /// Column names per table, read once and kept for the life of this object.
    /// </summary>
    Dictionary<string, List<string>> tableColumns = new Dictionary<string, List<string>>();

    List<string> Columns(string table)
    {
        List<string> cols;
        if (!tableColumns.TryGetValue(table, out cols))
        {
            cols = new List<string>();
            foreach (Dictionary<string, object> row in Rows("PRAGMA table_info(" + table + ")"))
                cols.Add((string)row["name"]);
            tableColumns[table] = cols;
        }
        return cols;
    }

    /// <summary>
    /// 插入或更新一行：取 source 中与表列同名的成员，extra 中的值优先；未给出的列保持原值
    /// </summary>
    internal void Upsert(string table, string key, object source, Dictionary<string, object> extra = null)
    {
        // Values are gathered case-insensitively, so a member Name fills column name. A later
        // entry with the same name, including one from extra, replaces the earlier one.
        Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        if (source != null)
        {
            // Indexer properties are skipped because they cannot be read without an index.
            foreach (PropertyInfo p in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.CanRead && p.GetIndexParameters().Length == 0)
                    values[p.Name] = p.GetValue(source, null);
            foreach (FieldInfo f in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                values[f.Name] = f.GetValue(source);
        }
        if (extra != null)
            foreach (KeyValuePair<string, object> kv in extra)
                values[kv.Key] = kv.Value;
        List<string> cols = new List<string>();
        List<object> args = new List<object>();
        foreach (string col in Columns(table))
        {
            object v;
            // Only table columns are written, and only with null, string or value-type values;
            // list or object members are left out even when a column has their name.
            if (values.TryGetValue(col, out v) && (v == null || v is string || v.GetType().IsValueType))
            {
                cols.Add(col);
                args.Add(v);
            }
        }
        List<string> names = new List<string>();
        List<string> sets = new List<string>();
        for (int i = 0; i < cols.Count; i++)
        {
            names.Add("@p" + i);
            // For table t with columns ID and Name this builds "INSERT INTO t (ID, Name) VALUES
            // (@p0, @p1) ON CONFLICT(ID) DO UPDATE SET ID = excluded.ID, Name = excluded.Name".
            // key must name a primary key or unique index, as SQLite requires, and columns not
            // written keep their stored value on update.
            sets.Add(cols[i] + " = excluded." + cols[i]);
        }
        Execute("INSERT INTO " + table + " (" + string.Join(", ", cols.ToArray()) + ") VALUES (" + string.Join(", ", names.ToArray()) + ") ON CONFLICT(" + key + ") DO UPDATE SET " + string.Join(", ", sets.ToArray()), args.ToArray());
    }

    /// <summary>
    /// "1,2,3" 或 List 中的数字ID 组成 IN 的参数
    /// </summary>
    static string InList(IEnumerable<string> ids, List<object> args)
    {
        List<string> names = new List<string>();
        if (ids != null)
        {
            foreach (string id in ids)
            {
                long n;
                // Each ID is trimmed and parsed; null or non-numeric entries are dropped without
                // error.
                if (id != null && long.TryParse(id.Trim(), out n))
                {
                    // Numbering starts at args.Count, so these parameters follow any already in
                    // args. For example, ids "12", " 7", "x" with an empty args give "@p0, @p1"
                    // and args 12, 7.
                    names.Add("@p" + args.Count);
                    args.Add(n);
                }
            }
        }
        // With no usable ID the list is NULL, and IN (NULL) matches no row, so the query returns
        // nothing instead of failing.
        return names.Count == 0 ? "NULL" : string.Join(", ", names.ToArray());
    }

    static string[] Split(string ids)
    {
        // Empty or null text gives no IDs; entries are not trimmed here, because InList does that.
        return string.IsNullOrEmpty(ids) ? new string[0] : ids.Split(',');
    }

    static int ToInt(object v)
    {
        return v == null ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
    }
    #endregion

    #region 产品
    /// <summary>
    /// Aliases rename table columns to the member names Map fills on ProductModels; TextureSql does
    /// the same for ProductModelTextures.
    /// </summary>
    const string ModelSql = "SELECT ID, ProductID, U3DFileUrl, U3DFileSizeByte AS U3DFileResourceSize, PlanformUrl, Length, Width AS Weight, Height, ProductLength, ProductWidth AS ProductWeight, ProductHeight FROM product_model";
    const string TextureSql = "SELECT ID, ModelID, ProductID, Width, Height, ImageU3DUrl, ImageU3DFileSizeByte AS ImageU3DFileResourceSize, SmallImageU3DUrl, SmallImageU3DFileSizeByte AS smallImageU3DUrlResourceSize, NormalU3DUrl, NormalU3DFileSizeByte, ImageUrl AS ImageTextureUrl, ImageFileSizeByte AS ImageTextureFileSizeByte, SmallImageUrl AS SmallImageTextureUrl, SmallImageFileSizeByte AS SmallImageTextureFileSizeByte, WrapperUrl, WrapperFileSizeByte, SmallWrapperUrl, SmallWrapperFileSizeByte, AroundCornerU3DUrl, AroundCornerU3DSizeByte FROM model_texture";

    /// <summary>
    /// 产品及其模型和材质，按 ids 的顺序；modelID / makeupID 有值且存在时只取该模型 / 材质
    /// </summary>
    List<Products> ReadProducts(IEnumerable<string> ids, string modelID, string makeupID)
    {
        // One InList call fills args, and the same args array goes to all four queries because
        // each reuses the same parameter names.
        List<object> args = new List<object>();
        string inIds = InList(ids, args);
        List<Dictionary<string, object>> productRows = Rows("SELECT p.*, c.Value AS categoryName FROM product p LEFT JOIN product_category c ON c.ID = p.CategoryID WHERE p.ID IN (" + inIds + ")", args.ToArray());
        List<Dictionary<string, object>> modelRows = Rows(ModelSql + " WHERE ProductID IN (" + inIds + ") ORDER BY ID", args.ToArray());
        // Textures are taken both by their own ProductID and through the product's models.
        List<Dictionary<string, object>> textureRows = Rows(TextureSql + " WHERE ProductID IN (" + inIds + ") OR ModelID IN (SELECT ID FROM product_model WHERE ProductID IN (" + inIds + ")) ORDER BY ID", args.ToArray());
        List<Dictionary<string, object>> groupRows = Rows("SELECT ModelID, Code, ShaderUrl FROM model_subgroup WHERE ModelID IN (SELECT ID FROM product_model WHERE ProductID IN (" + inIds + ")) ORDER BY ID", args.ToArray());
        // The resolver loads the category tables once and is shared by every product in this call.
        SortResolver sorts = new SortResolver(this);
        Dictionary<string, Products> byID = new Dictionary<string, Products>();
        foreach (Dictionary<string, object> row in productRows)
        {
            Products pro = Map<Products>(row);
            // When the join finds no category name, the product row's CategoryCName column is
            // used.
            if (string.IsNullOrEmpty(pro.categoryName))
                pro.categoryName = row["CategoryCName"] as string;
            pro.proSort = sorts.SortOfCategory(pro.CategoryID);
            List<ProductModels> models = BuildModels(modelRows, textureRows, groupRows, pro.ID, makeupID);
            // The modelID filter applies only when that model exists; otherwise every model is
            // kept. BuildModels handles makeupID the same way.
            if (!string.IsNullOrEmpty(modelID) && models.Exists(m => m.ID == modelID))
                models.RemoveAll(m => m.ID != modelID);
            pro.ModelList = models;
            // The floor texture fields come from the first texture of the first model, read from
            // the raw texture row, so its size columns are read under their alias names.
            Dictionary<string, object> floor = models.Count > 0 && models[0].ModelMakeUPList.Count > 0 ? textureRows.Find(t => Convert.ToString(t["ID"]) == models[0].ModelMakeUPList[0].ID) : null;
            if (floor != null)
            {
                pro.FloorTexturedownloadURL = floor["ImageU3DUrl"] as string;
                pro.FloorTextureResourceSize = ToInt(floor["ImageU3DFileResourceSize"]);
                pro.AroundCornerURL = floor["AroundCornerU3DUrl"] as string;
                pro.AroundCornerResourceSize = ToInt(floor["AroundCornerU3DSizeByte"]);
            }
            byID[pro.ID] = pro;
        }
        List<Products> list = new List<Products>();
        // Output follows the order of ids, each trimmed. Unknown IDs are skipped and repeats
        // appear once, so ids 5, 3, 5 give products 5 then 3.
        foreach (string id in ids)
        {
            Products pro;
            if (id != null && byID.TryGetValue(id.Trim(), out pro) && !list.Contains(pro))
                list.Add(pro);
        }
        return list;
    }

    static List<ProductModels> BuildModels(List<Dictionary<string, object>> modelRows, List<Dictionary<string, object>> textureRows, List<Dictionary<string, object>> groupRows, string productID, string makeupID)
    {
        List<ProductModels> models = new List<ProductModels>();
        foreach (Dictionary<string, object> m in modelRows)
        {
            // A null productID keeps every model row; otherwise rows are matched by their
            // ProductID text.
            if (productID != null && Convert.ToString(m["ProductID"]) != productID)
                continue;
            ProductModels model = Map<ProductModels>(m);
            model.ModelMakeUPList = BuildTextures(textureRows, groupRows, model.ID);
            if (!string.IsNullOrEmpty(makeupID) && model.ModelMakeUPList.Exists(t => t.ID == makeupID))
                model.ModelMakeUPList.RemoveAll(t => t.ID != makeupID);
            models.Add(model);
        }
        return models;
    }

    static List<ProductModelTextures> BuildTextures(List<Dictionary<string, object>> textureRows, List<Dictionary<string, object>> groupRows, string modelID)
    {
        List<ProductModelTextures> textures = new List<ProductModelTextures>();
        foreach (Dictionary<string, object> t in textureRows)
        {
            // A null modelID keeps every texture row.
            if (modelID != null && Convert.ToString(t["ModelID"]) != modelID)
                continue;
            ProductModelTextures texture = Map<ProductModelTextures>(t);
            texture.TextureList = new List<ProductModelSubGroups>();
            // Subgroups are attached by the texture's model, so every texture of one model gets
            // its own copy of the same subgroup list.
            foreach (Dictionary<string, object> g in groupRows)
                if (Convert.ToString(g["ModelID"]) == texture.ModelID)
                    texture.TextureList.Add(Map<ProductModelSubGroups>(g));
            textures.Add(texture);
        }
        return textures;
    }

    /// <summary>
    /// 单个产品，没有时为null
    /// </summary>
    public Products fnGetReleaseData(string proID, string modelID = null, string makeupID = null)
    {
        // Null when the ID is not numeric or no product has it.
        List<Products> list = ReadProducts(new string[] { proID }, modelID, makeupID);
        return list.Count > 0 ? list[0] : null;
    }

    public Dictionary<string, Products> fnGetReleaseDataByIDs(List<string> proIDs)
    {
        Dictionary<string, Products> dic = new Dictionary<string, Products>();
        foreach (Products pro in ReadProducts(proIDs, null, null))
            dic[pro.ID] = pro;
        return dic;
    }

    public List<Products> fnGetProductReleaseDataByProductIDs(List<string> productIDs)
    {
        return ReadProducts(productIDs, null, null);
    }

    public Dictionary<int, Products> GetProductInfoByProductIDs(string productIDs)
    {
        Dictionary<int, Products> dic = new Dictionary<int, Products>();
        // Keys come from int.Parse of the product ID, so every ID must fit in an int.
        foreach (Products pro in ReadProducts(Split(productIDs), null, null))
            dic[int.Parse(pro.ID)] = pro;
        return dic;
    }

    /// <summary>
    /// 线上可售的产品为1，否则为0
    /// </summary>
    public Dictionary<int, int> GetIfShowPriceByProductIDs(string productIDs)
    {
        List<object> args = new List<object>();
        Dictionary<int, int> dic = new Dictionary<int, int>();
        // Any CanSell value other than 1, including null, gives 0; products not found are absent
        // from the map.
        foreach (Dictionary<string, object> row in Rows("SELECT ID, CanSell FROM product WHERE ID IN (" + InList(Split(productIDs), args) + ")", args.ToArray()))
            dic[ToInt(row["ID"])] = ToInt(row["CanSell"]) == 1 ? 1 : 0;
        return dic;
    }

    /// <summary>
    /// 产品的分类（由分类名称和分类属性决定），没有时为 defaultCommon
    /// </summary>
    public ProduceSortList fnGetProductSort(string proID)
    {
        long id;
        // A non-numeric ID gives defaultCommon without a query; a missing product makes Scalar
        // return null, which becomes category 0.
        if (!long.TryParse(proID, out id))
            return ProduceSortList.defaultCommon;
        object categoryID = Scalar("SELECT CategoryID FROM product WHERE ID = @p0", id);
        return new SortResolver(this).SortOfCategory(ToInt(categoryID));
    }

    /// <summary>
    /// 属性（Mark）下的分类ID
    /// </summary>
    public List<string> fnGetProductSortOnProperties(string properties)
    {
        List<string> list = new List<string>();
        // Uses the first category_property row with that Mark; blank entries are dropped and the
        // rest are trimmed.
        foreach (string id in Split(fnGetCategorysOnName(properties)))
            if (id.Trim().Length > 0)
                list.Add(id.Trim());
        return list;
    }

    public string fnGetCategorysOnName(string mark)
    {
        object text = Scalar("SELECT CategoryIDText FROM category_property WHERE Mark = @p0 ORDER BY ID LIMIT 1", mark);
        return text == null ? string.Empty : text.ToString();
    }

    public Dictionary<string, string> fnGetAllCategoryProperties()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        foreach (Dictionary<string, object> row in Rows("SELECT Mark, CategoryIDText FROM category_property ORDER BY ID"))
        {
            string mark = row["Mark"] as string;
            // Rows are read in ID order, and the first row for a Mark wins.
            if (!string.IsNullOrEmpty(mark) && !dic.ContainsKey(mark))
                dic.Add(mark, (row["CategoryIDText"] as string) ?? string.Empty);
        }
        return dic;
    }

    /// <summary>
    /// 由分类找产品分类：分类及其上级，先看名称，再看所在的属性（Mark）
    /// </summary>
    class SortResolver
    {
        /// <summary>
        /// TryName keeps the first entry contained in a name unless a later entry equals the name
        /// exactly. Longer words are therefore listed before the shorter ones inside them, for
        /// example "落地窗" before "窗".
        /// </summary>
        static readonly string[][] Names = {
            new[] { "落地窗", "defaultLuoDiChuangID" }, new[] { "窗帘", "defaultChuangLianID" }, new[] { "窗", "defaultChuangID" },
            new[] { "门洞", "defaultWallHole" }, new[] { "垭口", "defaultWallHole" }, new[] { "墙洞", "defaultWallHole" }, new[] { "门", "defaultMenID" },
            new[] { "阳台", "defultYangTai" }, new[] { "墙纸", "defaultQiangZhiID" }, new[] { "壁纸", "defaultQiangZhiID" }, new[] { "墙漆", "defaultQiangZhiID" },
            new[] { "墙砖", "defaultQiangZhuanID" }, new[] { "整墙", "defaultZhengQiang" }, new[] { "地板", "defaultDiBanID" }, new[] { "地砖", "defaultDiZhuanID" },
            new[] { "天花板", "defaultTianHuaBanID" }, new[] { "品花", "defaultPinHua" }, new[] { "拼花", "defaultPinHua" }, new[] { "床品", "defaultBeddingID" },
            new[] { "床", "defaultBedID" }, new[] { "饰品", "defaultShiPinID" }, new[] { "踢脚线", "defaultTiJiaoXian" }, new[] { "顶线", "defaultDingXian" },
            new[] { "挂画", "defaultGuaHuaID" }, new[] { "装饰画", "defaultGuaHuaID" }, new[] { "地毯", "defaultDiTanID" }, new[] { "环绕桌", "defaultHuanRaoZhuo" },
            new[] { "环绕椅", "defaultHuanRaoYi" }, new[] { "吸顶灯", "defaultXiDingDengID" }, new[] { "吊灯", "defaultDiaoDengID" }, new[] { "壁灯", "defaultWallDengID" },
            new[] { "波打线", "defaultBoDaXian" }, new[] { "腰线", "defaultYaoXian" }, new[] { "石膏线", "defaultShiGaoXian" }, new[] { "造型墙", "defaultZaoXinQiang" },
            new[] { "背景墙", "defaultZaoXinQiang" }, new[] { "吊顶", "defaultDiaoDing" }, new[] { "顶棋", "defaultDingQi" }, new[] { "扣板", "defaultKouBan" },
            new[] { "梁", "defaultLiang" }, new[] { "柱", "defaultZhuZi" }, new[] { "轨造柜素材", "defaultGuiZaoNiSuCai" }, new[] { "轨造柜产品材质", "defaultGuiZaoNiCaiZhi" },
            new[] { "轨造柜", "defaultGuiZaoNiChanPin" }, new[] { "茶几", "defaultChaJi" } };

        /// <summary>
        /// ParentID per category, null for a root; names holds each category's Value.
        /// </summary>
        readonly Dictionary<int, int?> parents = new Dictionary<int, int?>();
        readonly Dictionary<int, string> names = new Dictionary<int, string>();
        /// <summary>
        /// Each Mark paired with the category IDs from its comma-separated CategoryIDText, kept in
        /// ID order.
        /// </summary>
        readonly List<KeyValuePair<string, string[]>> marks = new List<KeyValuePair<string, string[]>>();

        public SortResolver(CDataBaseLocal db)
        {
            foreach (Dictionary<string, object> row in db.Rows("SELECT ID, ParentID, Value FROM product_category"))
            {
                int id = ToInt(row["ID"]);
                parents[id] = row["ParentID"] == null ? (int?)null : ToInt(row["ParentID"]);
                names[id] = row["Value"] as string;
            }
            foreach (Dictionary<string, object> row in db.Rows("SELECT Mark, CategoryIDText FROM category_property ORDER BY ID"))
                marks.Add(new KeyValuePair<string, string[]>(row["Mark"] as string, Split(row["CategoryIDText"] as string)));
        }

        public ProduceSortList SortOfCategory(int categoryID)
        {
            // Walks from the category up through its parents; seen stops the walk if the parent
            // chain loops back.
            int? cur = categoryID;
            List<int> seen = new List<int>();
            while (cur.HasValue && !seen.Contains(cur.Value))
            {
                int id = cur.Value;
                seen.Add(id);
                string name;
                ProduceSortList sort;
                // At each level the category name is tried first, then every Mark whose list
                // contains this category.
                if (names.TryGetValue(id, out name) && TryName(name, out sort))
                    return sort;
                foreach (KeyValuePair<string, string[]> mark in marks)
                {
                    // List entries are trimmed and compared as text with the ID.
                    if (Array.Exists(mark.Value, s => s.Trim() == id.ToString()) && TryName(mark.Key, out sort))
                        return sort;
                }
                // An ID absent from the table sets cur to null and ends the walk, as does a root's
                // null ParentID.
                parents.TryGetValue(id, out cur);
            }
            return ProduceSortList.defaultCommon;
        }

        static bool TryName(string name, out ProduceSortList sort)
        {
            sort = ProduceSortList.defaultCommon;
            if (string.IsNullOrEmpty(name))
                return false;
            // A name containing both "窗帘" and "窗" takes the "窗帘" entry, because it comes first and
            // later partial matches are ignored; the loop stops at the first exact match.
            string found = null;
            foreach (string[] pair in Names)
            {
                if (pair[0] == name)
                {
                    found = pair[1];
                    break;
                }
                if (found == null && name.Contains(pair[0]))
                    found = pair[1];
            }
            if (found == null)
                return false;
            // The second column must be an exact ProduceSortList member name, or Enum.Parse
            // throws.
            sort = (ProduceSortList)Enum.Parse(typeof(ProduceSortList), found);
            return true;
        }
    }
    #endregion

    #region 模型和材质
    public ProductModels fnGetModelLocal(string modelID)
    {
        Dictionary<string, ProductModels> dic = fnGetModelLocalByIDs(modelID);
        // The ?? string.Empty avoids calling ContainsKey with null, which throws; a null modelID
        // then simply gives null.
        return dic.ContainsKey(modelID ?? string.Empty) ? dic[modelID] : null;
    }

    public Dictionary<string, ProductModels> fnGetModelLocalByIDs(string modelIDs)
    {
        List<object> args = new List<object>();
        string inIds = InList(Split(modelIDs), args);
        // Models are fetched by their own IDs, and textures and subgroups by model ID, all with
        // one args array.
        List<Dictionary<string, object>> modelRows = Rows(ModelSql + " WHERE ID IN (" + inIds + ")", args.ToArray());
        List<Dictionary<string, object>> textureRows = Rows(TextureSql + " WHERE ModelID IN (" + inIds + ") ORDER BY ID", args.ToArray());
        List<Dictionary<string, object>> groupRows = Rows("SELECT ModelID, Code, ShaderUrl FROM model_subgroup WHERE ModelID IN (" + inIds + ") ORDER BY ID", args.ToArray());
        Dictionary<string, ProductModels> dic = new Dictionary<string, ProductModels>();
        foreach (ProductModels model in BuildModels(modelRows, textureRows, groupRows, null, null))
            dic[model.ID] = model;
        return dic;
    }

    public ProductModelTextures fnGetProductModelTextures(string textureID)
    {
        Dictionary<string, ProductModelTextures> dic = fnGetProductModelTexturesList(textureID);
        return dic.ContainsKey(textureID ?? string.Empty) ? dic[textureID] : null;
    }

    /// <summary>
    /// 按材质ID（逗号分隔）取材质
    /// </summary>
    public Dictionary<string, ProductModelTextures> fnGetProductModelTexturesList(string textureIDs)
    {
        List<object> args = new List<object>();
        string inIds = InList(Split(textureIDs), args);
        List<Dictionary<string, object>> textureRows = Rows(TextureSql + " WHERE ID IN (" + inIds + ")", args.ToArray());
        // Subgroups are found through the models of the requested textures.
        List<Dictionary<string, object>> groupRows = Rows("SELECT ModelID, Code, ShaderUrl FROM model_subgroup WHERE ModelID IN (SELECT ModelID FROM model_texture WHERE ID IN (" + inIds + ")) ORDER BY ID", args.ToArray());
        Dictionary<string, ProductModelTextures> dic = new Dictionary<string, ProductModelTextures>();
        foreach (ProductModelTextures texture in BuildTextures(textureRows, groupRows, null))
            dic[texture.ID] = texture;
        return dic;
    }

    public List<ProductModelTextures> fnGetProAllModelTexturesByProID(string proID)
    {
        List<object> args = new List<object>();
        string inIds = InList(new string[] { proID }, args);
        List<Dictionary<string, object>> textureRows = Rows(TextureSql + " WHERE ProductID IN (" + inIds + ") ORDER BY ID", args.ToArray());
        List<Dictionary<string, object>> groupRows = Rows("SELECT ModelID, Code, ShaderUrl FROM model_subgroup WHERE ModelID IN (SELECT ID FROM product_model WHERE ProductID IN (" + inIds + ")) ORDER BY ID", args.ToArray());
        // Passing null as modelID keeps every texture row of the product.
        return BuildTextures(textureRows, groupRows, null);
    }

    /// <summary>
    /// 产品第一个材质的ID，没有时为0
    /// </summary>
    public long getTextureIDByProductID(string proID)
    {
        long id;
        if (!long.TryParse(proID, out id))
            return 0;
        // The lowest texture ID counts as first; the result is also 0 when proID is not numeric.
        object v = Scalar("SELECT ID FROM model_texture WHERE ProductID = @p0 ORDER BY ID LIMIT 1", id);
        return v == null ? 0 : Convert.ToInt64(v);
    }

    /// <summary>
    /// 产品第一个材质的贴图地址
    /// </summary>
    public string fnGetD3ProductTexDownloadNameByProID(long proID)
    {
        // Null when the product has no texture.
        return Scalar("SELECT ImageU3DUrl FROM model_texture WHERE ProductID = @p0 ORDER BY ID LIMIT 1", proID) as string;
    }

    /// <summary>
    /// 产品第一个材质的宽高（毫米），没有时为 -10
    /// </summary>
    public void fnGetFloorTextureWidthHegiht(string proID, out double width, out double height)
    {
        // The value -10 stays when the ID is not numeric, the product has no texture, or the
        // column is null.
        width = -10;
        height = -10;
        long id;
        if (!long.TryParse(proID, out id))
            return;
        List<Dictionary<string, object>> rows = Rows("SELECT Width, Height FROM model_texture WHERE ProductID = @p0 ORDER BY ID LIMIT 1", id);
        if (rows.Count > 0)
        {
            width = rows[0]["Width"] == null ? -10 : Convert.ToDouble(rows[0]["Width"]);
            height = rows[0]["Height"] == null ? -10 : Convert.ToDouble(rows[0]["Height"]);
        }
    }

    /// <summary>
    /// 产品模型的俯视图地址
    /// </summary>
    public List<string> fnGetOverlookingImgPathByIDs(string productIDs)
    {
        List<object> args = new List<object>();
        List<string> list = new List<string>();
        // Distinct, non-empty URLs in the order the rows come back.
        foreach (Dictionary<string, object> row in Rows("SELECT PlanformUrl FROM product_model WHERE ProductID IN (" + InList(Split(productIDs), args) + ") AND PlanformUrl IS NOT NULL AND PlanformUrl <> ''", args.ToArray()))
            if (!list.Contains((string)row["PlanformUrl"]))
                list.Add((string)row["PlanformUrl"]);
        return list;
    }

    /// <summary>
    /// 产品模型资源的下载状态（SourcesLoadStatus）
    /// </summary>
    public void fnUpdateLoadStatusModel(string productID, string status)
    {
        long id;
        if (!long.TryParse(productID, out id))
            return;
        // status must be integer text, or int.Parse throws before any update. It is written to
        // every model of the product and to the product row.
        Execute("UPDATE product_model SET LoadStatus = @p1 WHERE ProductID = @p0", id, int.Parse(status));
        Execute("UPDATE product SET LoadStatus = @p1 WHERE ID = @p0", id, int.Parse(status));
    }

    public RelationProduct fnGetRelationProduct(string proID)
    {
        long id;
        if (!long.TryParse(proID, out id))
            return null;
        List<RelationProduct> list = Query<RelationProduct>("SELECT * FROM relation_product WHERE ProductID = @p0", id);
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// 用户上传的图片，没有时ID为null
    /// </summary>
    public UserCustomImage fnGetUserCustomImageData(string guid)
    {
        List<UserCustomImage> list = Query<UserCustomImage>("SELECT ID, DownloadUrl FROM user_custom_image WHERE GUID = @p0", guid);
        // Returns an empty object instead of null when no image has that GUID.
        return list.Count > 0 ? list[0] : new UserCustomImage();
    }

    public TextureChangeColorData fnGetTextureChangeColorDataByGUID(string guid)
    {
        // Only existence is checked; the returned object carries no data from the row.
        return Scalar("SELECT GUID FROM texture_change_color WHERE GUID = @p0", guid) == null ? null : new TextureChangeColorData();
    }
    #endregion

    #region 价格和属性
    /// <summary>
    /// LEFT JOIN keeps options without a texture, with null texture columns. priceID is the price
    /// of the lowest-ID price_detail that points at the option, and BindType is aliased to the
    /// member name BintType.
    /// </summary>
    const string OptionDetailSql = "SELECT d.ID, d.GUID, d.PriceOptionID, d.Title, d.TitleImageURL, t.ImageU3DUrl, t.Width, t.Height, d.BindType AS BintType, d.ProductID AS productID, d.TextureID AS textureID, (SELECT PriceID FROM price_detail WHERE PriceOptionDetailID = d.ID ORDER BY ID LIMIT 1) AS priceID FROM price_option_detail d LEFT JOIN model_texture t ON t.ID = d.TextureID";

    public ProductPriceOptionDetails fnGetD3ProductPriceOptionDetailByIDOrGUID(string dID, string dGUID)
    {
        long id;
        // A non-numeric dID binds -1, so only the GUID can match; a null dGUID turns the GUID test
        // off through @p1 IS NOT NULL.
        List<ProductPriceOptionDetails> list = Query<ProductPriceOptionDetails>(OptionDetailSql + " WHERE d.ID = @p0 OR (@p1 IS NOT NULL AND d.GUID = @p1) LIMIT 1", long.TryParse(dID, out id) ? id : -1, dGUID);
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// 品画的颜色选项
    /// </summary>
    public List<ProductPriceOptionDetails> getPinHuaPriceOptions(string productID)
    {
        List<object> args = new List<object>();
        return Query<ProductPriceOptionDetails>(OptionDetailSql + " WHERE d.ProductID IN (" + InList(new string[] { productID }, args) + ") ORDER BY d.ID", args.ToArray());
    }

    public List<ProductPriceOptionDetails> fnGetD3ProductPriceOptionDetailByProductIDs(string proIDs)
    {
        List<object> args = new List<object>();
        return Query<ProductPriceOptionDetails>(OptionDetailSql + " WHERE d.ProductID IN (" + InList(Split(proIDs), args) + ") ORDER BY d.ProductID, d.ID", args.ToArray());
    }

    /// <summary>
    /// 用该材质的选项名称（平/凹/凸），没有时为null
    /// </summary>
    public string fnGetD3ProductPriceOptionDetailByTextureID(string textureID)
    {
        long id;
        if (!long.TryParse(textureID, out id))
            return null;
        return Scalar("SELECT Title FROM price_option_detail WHERE TextureID = @p0 ORDER BY ID LIMIT 1", id) as string;
    }

    /// <summary>
    /// 产品价格属性的显示方式：0 平铺，1 按需截取
    /// </summary>
    public int fnGetGuiZaoNiSuCaiDisplayTypeByProID(string proID)
    {
        long id;
        if (!long.TryParse(proID, out id))
            return 0;
        // 0 when the ID is not numeric or the product has no price option.
        return ToInt(Scalar("SELECT DisplayType FROM price_option WHERE ProductID = @p0 ORDER BY ID LIMIT 1", id));
    }

    /// <summary>
    /// 价格ID对应的属性标题
    /// </summary>
    public Dictionary<int, List<string>> GetProductPriceOptionByPriceIDs(string priceIDs)
    {
        List<object> args = new List<object>();
        Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
        // Titles are grouped by price ID in price_detail ID order.
        foreach (Dictionary<string, object> row in Rows("SELECT PriceID, PriceOptoinDetailTitle FROM price_detail WHERE PriceID IN (" + InList(Split(priceIDs), args) + ") ORDER BY ID", args.ToArray()))
        {
            int priceID = ToInt(row["PriceID"]);
            if (!dic.ContainsKey(priceID))
                dic.Add(priceID, new List<string>());
            dic[priceID].Add(row["PriceOptoinDetailTitle"] as string);
        }
        return dic;
    }

    public double GetProPriceByPriceID(int priceID)
    {
        // 0 when the price ID does not exist or its price is null.
        object v = Scalar("SELECT FinallyPrice FROM product_price WHERE ID = @p0", priceID);
        return v == null ? 0 : Convert.ToDouble(v);
    }

    public Dictionary<int, double> GetProductPricesByPriceIDsStr(string priceIDs)
    {
        List<object> args = new List<object>();
        Dictionary<int, double> dic = new Dictionary<int, double>();
        foreach (Dictionary<string, object> row in Rows("SELECT ID, FinallyPrice FROM product_price WHERE ID IN (" + InList(Split(priceIDs), args) + ")", args.ToArray()))
            dic[ToInt(row["ID"])] = row["FinallyPrice"] == null ? 0 : Convert.ToDouble(row["FinallyPrice"]);
        return dic;
    }

    public Dictionary<int, float> GetProPricesByPriceIDs(string priceIDs)
    {
        Dictionary<int, float> dic = new Dictionary<int, float>();
        // Each price narrows from double to float.
        foreach (KeyValuePair<int, double> kv in GetProductPricesByPriceIDsStr(priceIDs))
            dic[kv.Key] = (float)kv.Value;
        return dic;
    }

    /// <summary>
    /// 产品的全部价格及其属性（detailsTitleStr 为属性标题以"_"连接）
    /// </summary>
    public List<ProductPriceDto> fnGetProductPriceAndDetailsByProductIDs(string proIDs)
    {
        List<object> args = new List<object>();
        string inIds = InList(Split(proIDs), args);
        // Prices and details are fetched once and matched in memory by PriceID.
        List<ProductPriceDto> prices = Query<ProductPriceDto>("SELECT ID, ProductID AS productID, FinallyPrice FROM product_price WHERE ProductID IN (" + inIds + ") ORDER BY ProductID, ID", args.ToArray());
        List<Dictionary<string, object>> details = Rows("SELECT p.ID, p.PriceID, p.PriceOptoinDetailTitle AS title, d.BindType FROM price_detail p LEFT JOIN price_option_detail d ON d.ID = p.PriceOptionDetailID WHERE p.PriceID IN (SELECT ID FROM product_price WHERE ProductID IN (" + inIds + ")) ORDER BY p.ID", args.ToArray());
        foreach (ProductPriceDto price in prices)
        {
            List<string> titles = new List<string>();
            price.details = new List<ProductPriceDetailDto>();
            foreach (Dictionary<string, object> row in details)
            {
                if (ToInt(row["PriceID"]) != price.ID)
                    continue;
                ProductPriceDetailDto detail = Map<ProductPriceDetailDto>(row);
                price.details.Add(detail);
                // Every detail is kept in details, but only non-empty titles join the string:
                // titles "A", "", "B" give "A_B".
                if (!string.IsNullOrEmpty(detail.title))
                    titles.Add(detail.title);
            }
            price.detailsTitleStr = string.Join("_", titles.ToArray());
        }
        return prices;
    }

    /// <summary>
    /// 产品的经销商门店
    /// </summary>
    public Dictionary<int, List<ProductJingXiaoShang>> GetProductStoreAddressByProductIDs(string productIDs)
    {
        List<object> args = new List<object>();
        Dictionary<int, List<ProductJingXiaoShang>> dic = new Dictionary<int, List<ProductJingXiaoShang>>();
        foreach (ProductJingXiaoShang store in Query<ProductJingXiaoShang>("SELECT ProductID, Name, Address, PhoneNumber FROM product_store WHERE ProductID IN (" + InList(Split(productIDs), args) + ") ORDER BY ID", args.ToArray()))
        {
            // Stores are grouped by product in store ID order.
            if (!dic.ContainsKey(store.ProductID))
                dic.Add(store.ProductID, new List<ProductJingXiaoShang>());
            dic[store.ProductID].Add(store);
        }
        return dic;
    }
    #endregion

    #region 方案、图片、组合、AI
    public int fnGetHouseLayoutIDByGUID(string guid)
    {
        // 0 when no plan has that GUID.
        return ToInt(Scalar("SELECT ID FROM house_layout WHERE GUID = @p0", guid));
    }

    public bool fnCheckHouseNeedFixGUIDByGUID(string guid)
    {
        return ToInt(Scalar("SELECT NeedFixGUID FROM house_layout WHERE GUID = @p0", guid)) == 1;
    }

    /// <summary>
    /// 方案用到的产品模型都已下载时，方案标为已下载
    /// </summary>
    public void fnCheckHouseLayoutDownloadStatus()
    {
        int done = (int)SourcesLoadStatus.DownloadComplete;
        foreach (Dictionary<string, object> row in Rows("SELECT ID, ProductIDs, DownloadStatus FROM house_layout"))
        {
            // A fresh args list per plan, since each plan has its own product IDs.
            List<object> args = new List<object>();
            string inIds = InList(Split(row["ProductIDs"] as string), args);
            // The complete status is bound after the product IDs, so it is the last parameter:
            // ProductIDs "4,9" bind @p0 and @p1, and the status binds @p2.
            args.Add(done);
            // A model with null LoadStatus counts as 0 and so is not complete. A plan with no
            // usable product IDs matches no models and counts as complete.
            bool complete = ToInt(Scalar("SELECT count(*) FROM product_model WHERE ProductID IN (" + inIds + ") AND IFNULL(LoadStatus, 0) <> @p" + (args.Count - 1), args.ToArray())) == 0;
            int status = complete ? done : 0;
            // Writes only when the stored status differs.
            if (ToInt(row["DownloadStatus"]) != status)
                Execute("UPDATE house_layout SET DownloadStatus = @p1 WHERE ID = @p0", row["ID"], status);
        }
    }

    public List<D3ProductScreenshotRelationshipDto> getHouseImageByHouseGUID(string guid)
    {
        return Query<D3ProductScreenshotRelationshipDto>("SELECT * FROM house_image WHERE houseGUID = @p0 ORDER BY CreatTime", guid);
    }

    public List<D3ProductScreenshotRelationshipDto> getHouseImageByRoomGUID(string guid)
    {
        return Query<D3ProductScreenshotRelationshipDto>("SELECT * FROM house_image WHERE RoomGUID = @p0 ORDER BY CreatTime", guid);
    }

    /// <summary>
    /// guids 为 'a','b' 形式；返回有小图的图片的 GUID → 小图地址
    /// </summary>
    public Dictionary<string, string> getNoSmallImgHouseImageByGUIDs(string guids)
    {
        List<object> args = new List<object>();
        List<string> names = new List<string>();
        foreach (string part in Split(guids))
        {
            string g = part.Trim();
            // Each entry loses its surrounding quotes and doubled quotes are undone, so 'a','b'
            // binds a and b as parameters; unquoted entries are bound trimmed.
            if (g.Length >= 2 && g.StartsWith("'") && g.EndsWith("'"))
                g = g.Substring(1, g.Length - 2).Replace("''", "'");
            names.Add("@p" + args.Count);
            args.Add(g);
        }
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // No entries means no query and an empty map.
        if (names.Count == 0)
            return dic;
        foreach (Dictionary<string, object> row in Rows("SELECT gUID, SmallImageUrl FROM house_image WHERE gUID IN (" + string.Join(", ", names.ToArray()) + ") AND SmallImageUrl IS NOT NULL AND SmallImageUrl <> ''", args.ToArray()))
            dic[(string)row["gUID"]] = (string)row["SmallImageUrl"];
        return dic;
    }

    public void fnDeleteHouseImageData(List<string> guids)
    {
        // One DELETE per GUID, each applied on its own without a shared transaction.
        foreach (string guid in guids)
            Execute("DELETE FROM house_image WHERE gUID = @p0", guid);
    }

    public HouseSolutionArea fnReadLocationBySolutionGUID(string solutionGUID)
    {
        List<HouseSolutionArea> list = Query<HouseSolutionArea>("SELECT * FROM location WHERE SolutionGUID = @p0", solutionGUID);
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// 收藏的组合，没有时为null
    /// </summary>
    public FavoritesGroup fnFavoritesGroupDataByGUID(string guid)
    {
        // The same @p0 is tested against GUID and RelationGUID; an empty or missing GroupJson
        // gives null.
        string json = Scalar("SELECT GroupJson FROM favourite_group WHERE GUID = @p0 OR RelationGUID = @p0", guid) as string;
        return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<FavoritesGroup>(json);
    }

    public void fnGroupDownloadedUpdateDB(string groupGUID)
    {
        Execute("UPDATE favourite_group SET isDownloaded = 1, allProIsDownloaded = 1 WHERE GUID = @p0 OR RelationGUID = @p0", groupGUID);
    }

    public MyDBAIRoomData fnGetAIRoomDataByGUID(string guid)
    {
        List<MyDBAIRoomData> list = Query<MyDBAIRoomData>("SELECT * FROM ai_room WHERE GUID = @p0", guid);
        return list.Count > 0 ? list[0] : null;
    }

    public void getCustomerIDAndCompanyIDFromDB(out int customerID, out int companyID)
    {
        customerID = 0;
        companyID = 0;
        // Only the first customer row is read; both outputs stay 0 when the table is empty.
        List<Dictionary<string, object>> rows = Rows("SELECT CustomerID, CompanyID FROM customer LIMIT 1");
        if (rows.Count > 0)
        {
            customerID = ToInt(rows[0]["CustomerID"]);
            companyID = ToInt(rows[0]["CompanyID"]);
        }
    }
    #endregion

    #region 材质库和日志
    public void insertMaterialCategoriesData(List<MaterialCategoriesData> categorys)
    {
        using (SqliteTransaction tran = BeginTransaction())
        {
            // The table is emptied and refilled in one transaction, so an error before Commit
            // leaves the earlier categories in place.
            Execute("DELETE FROM material_category");
            foreach (MaterialCategoriesData category in categorys)
                Upsert("material_category", "ID", category);
            tran.Commit();
        }
    }

    public List<MaterialCategoriesData> getMaterialCategoriesData()
    {
        // rowid order is the order in which the rows were inserted.
        return Query<MaterialCategoriesData>("SELECT * FROM material_category ORDER BY rowid");
    }

    /// <summary>
    /// 材质库的一页，按顺序接在该分类已有的之后；isClear 先清空该分类
    /// </summary>
    public void insertMaterialLibraryData(List<MaterialLibraryData> materials, int categoryID, int type, bool isClear)
    {
        using (SqliteTransaction tran = BeginTransaction())
        {
            if (isClear)
                Execute("DELETE FROM material_library WHERE ListCategoryID = @p0 AND Type = @p1", categoryID, type);
            // New rows continue numbering after the highest Sort of this category and type; after
            // isClear that numbering starts again at 1.
            int sort = ToInt(Scalar("SELECT IFNULL(MAX(Sort), 0) FROM material_library WHERE ListCategoryID = @p0 AND Type = @p1", categoryID, type));
            foreach (MaterialLibraryData material in materials)
            {
                object exists = Scalar("SELECT Sort FROM material_library WHERE ID = @p0 AND Type = @p1 AND ListCategoryID = @p2", material.ID, type, categoryID);
                // A row that already exists keeps its Sort, and ?? evaluates ++sort only for new
                // rows: with a highest Sort of 20, three new items get 21, 22 and 23. Rows are
                // keyed on ID, Type and ListCategoryID together.
                Upsert("material_library", "ID, Type, ListCategoryID", material, new Dictionary<string, object> { { "Type", type }, { "ListCategoryID", categoryID }, { "Sort", exists ?? ++sort } });
            }
            tran.Commit();
        }
    }

    /// <summary>
    /// 该分类的第 pageNum 页（从1开始）
    /// </summary>
    public List<MaterialLibraryData> getMaterialLibraryData(int categoryID, int type, int pageNum, int pageSize)
    {
        // pageNum 3 with pageSize 20 gives OFFSET 40; a pageNum of 0 or less is treated as page 1.
        return Query<MaterialLibraryData>("SELECT * FROM material_library WHERE ListCategoryID = @p0 AND Type = @p1 ORDER BY Sort LIMIT @p2 OFFSET @p3", categoryID, type, pageSize, Math.Max(0, pageNum - 1) * pageSize);
    }

    public void fnWriteLogInfoToSql(List<LogInfoObject> logInfoList)
    {
        using (SqliteTransaction tran = BeginTransaction())
        {
            // All logs go in under one transaction; IsSuccess is stored as 1 or 0 through ToDb.
            foreach (LogInfoObject log in logInfoList)
                Execute("INSERT INTO log (CallingFileName, CallingFuncName, CallingOS, CallingTime, CallingJson, CallingParams, TargetFunName, TargetOS, OutputJson, OutputParams, IsSuccess, ErrorMessage, ErrorType, CompletedTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)",
                    log.CallingFileName, log.CallingFuncName, log.CallingOS, log.CallingTime, log.CallingJson, log.CallingParams, log.TargetFunName, log.TargetOS, log.OutputJson, log.OutputParams, log.IsSuccess, log.ErrorMessage, log.ErrorType, log.CompletedTime);
            tran.Commit();
        }
    }
    #endregion
}
