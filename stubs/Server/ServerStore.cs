// State of the server stand-in: the seed data (data/*.json, with {base} replaced by the server's
// URL), the files it serves, and everything the client saves, kept in memory for later calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace HouseLayoutServer
{
    public class ServerStore
    {
        // URL field -> size field, filled from the served files so the client's size check passes.
        private static readonly string[,] sizeFields =
        {
            { "U3DFileUrl", "U3DFileSizeByte" }, { "ImageU3DUrl", "ImageU3DFileSizeByte" }, { "SmallImageU3DUrl", "SmallImageU3DFileSizeByte" },
            { "NormalU3DUrl", "NormalU3DFileSizeByte" }, { "AroundCornerU3DUrl", "AroundCornerU3DSizeByte" }, { "ImageUrl", "ImageFileSizeByte" },
            { "SmallImageUrl", "SmallImageFileSizeByte" }, { "ShaderUrl", "ShaderFileSizeByte" }
        };

        public readonly string BaseUrl;
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly JArray Menus;
        public readonly JObject Categories;
        public readonly JObject Materials;
        public readonly JObject RenderConfig;
        public readonly JObject Service;
        public readonly List<JObject> Products;

        public readonly Dictionary<int, JObject> Customers = new Dictionary<int, JObject>();
        public readonly Dictionary<string, string> VerifyCodes = new Dictionary<string, string>();
        // device ID -> { CustomerID, LicenseCode }
        public readonly Dictionary<string, JObject> Devices = new Dictionary<string, JObject>();
        public readonly List<JObject> Clients = new List<JObject>();
        public readonly List<JObject> Solutions = new List<JObject>();
        public readonly List<JObject> Quotations = new List<JObject>();
        public readonly List<JObject> Exports = new List<JObject>();
        public readonly List<JObject> RenderTasks = new List<JObject>();
        public readonly List<JObject> CoinLedger = new List<JObject>();
        public readonly List<JObject> Favorites = new List<JObject>();
        public readonly List<JObject> FavoriteGroups = new List<JObject>();
        public readonly List<JObject> PaymentOrders = new List<JObject>();
        public readonly List<JObject> Logs = new List<JObject>();
        private int nextID = 20001;

        public ServerStore(string dataFolder, string baseUrl)
        {
            BaseUrl = baseUrl;
            foreach (string file in Directory.GetFiles(dataFolder, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(dataFolder.Length).Replace('\\', '/').Trim('/');
                if (relative.Contains("/"))
                    Files["files/" + relative] = File.ReadAllBytes(file);
            }
            Menus = (JArray)Seed(dataFolder, "menus.json");
            Categories = (JObject)Seed(dataFolder, "categories.json");
            Materials = (JObject)Seed(dataFolder, "materials.json");
            RenderConfig = (JObject)Seed(dataFolder, "renderconfig.json");
            Service = (JObject)Seed(dataFolder, "service.json");
            Products = ((JArray)Seed(dataFolder, "products.json")).Cast<JObject>().ToList();
            foreach (JObject menu in Menus.DescendantsAndSelf().OfType<JObject>().Where(m => m["SubMenus"] != null))
                menu["TitleImageUrl"] = menu["TitleSelectedImageUrl"] = TextureUrl("menu");
            foreach (JObject product in Products)
                CompleteProduct(product);
            foreach (JObject material in Materials["Materials"].Cast<JObject>())
            {
                material["DiffuseUrl"] = TextureUrl((string)material["Image"]);
                material["DisplayImageUrl"] = TextureUrl((string)material["Image"]);
                material.Remove("Image");
            }
            foreach (JObject product in Products)
                FillSizes(product);
        }

        private JToken Seed(string dataFolder, string name)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(dataFolder, name), Encoding.UTF8).Replace("{base}", BaseUrl));
        }

        public int NewID()
        {
            return nextID++;
        }

        public static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        public string TextureUrl(string name)
        {
            return BaseUrl + "files/textures/" + name + ".png";
        }

        public string FileUrl(string path)
        {
            return BaseUrl + path;
        }

        /// <summary>
        /// Gives a seed product the fields the client reads, its model bundles (encrypted) and its
        /// texture, image and price links.
        /// </summary>
        private void CompleteProduct(JObject p)
        {
            int id = (int)p["ID"];
            string image = TextureUrl("product");
            p["Title"] = p["Name"];
            foreach (string field in new[] { "ImageURL", "MiddleImageURL", "SmallImageURL" })
                p[field] = image;
            // The button picture is a file of its own, as in a real catalogue: the client only saves it to disk, and a
            // texture at the same address (the model's plan image) would wait on that download and get no texture.
            Files["files/buttons/" + id + ".png"] = Files["files/textures/product.png"];
            p["ButtonImageUrl"] = FileUrl("files/buttons/" + id + ".png");
            p["Unit"] = p["Unit"] ?? "件";
            p["Length"] = p["ModelLength"];
            p["Width"] = p["ModelWidth"];
            p["Height"] = p["ModelHeight"];
            p["CanSell"] = true;
            p["CanUseIn3D"] = true;
            p["IsMaterial"] = p["IsMaterial"] ?? false;
            p["IsMiniVersion"] = p["IsMiniVersion"] ?? false;
            p["ModelQCStatus"] = p["ModelQCStatus"] ?? 1;
            p["RenderCanPassLight"] = false;
            p["PublishDate"] = "2024-01-01 00:00:00";
            p["DefaultSpecification"] = p["ModelLength"] + "×" + p["ModelWidth"] + "×" + p["ModelHeight"];
            JObject price = (JObject)p["Prices"][0];
            p["DefaultPriceID"] = price["ID"];
            p["DefaultFinallyPrice"] = price["FinallyPrice"];
            p["DefaultCrossedPrice"] = price["CrossedPrice"];
            foreach (JObject each in p["Prices"].Cast<JObject>())
            {
                each["ProductID"] = id;
                each["MaterialDescription"] = p["MeterialDescription"];
            }
            foreach (string list in new[] { "PriceDetails", "PriceOptions", "PriceOptionDetails" })
                p[list] = p[list] ?? new JArray();
            foreach (JObject option in p["PriceOptions"].Cast<JObject>())
                option["ProductID"] = id;
            foreach (JObject detail in p["PriceOptionDetails"].Cast<JObject>())
                detail["ProductID"] = id;
            p["ProductImages"] = new JArray(new JObject { ["IDID"] = id, ["IDProductDraftID"] = id, ["ImageUrl"] = image, ["SmallImageUrl"] = image, ["IDisMainPhoto"] = true });
            foreach (JObject model in p["Models"].Cast<JObject>())
            {
                int modelID = (int)model["ID"];
                string path = "files/models/" + modelID + ".unity3d";
                // The model's prefab: its mesh (or the parts the seed names) and the hidden collision proxy (named *_XNT)
                // under one node, in metres.
                string size = string.Format(CultureInfo.InvariantCulture, ": {0} {1} {2}", (int)p["ModelLength"] / 1000f, (int)p["ModelHeight"] / 1000f, (int)p["ModelWidth"] / 1000f);
                string parts = model["Parts"] != null ? string.Join("\n", model["Parts"].Select(part => "Model/" + part)) : "Model/Furniture" + size;
                model.Remove("Parts");
                Files[path] = ModelCipher.Encrypt(Encoding.UTF8.GetBytes("UnityFS stand-in bundle: model " + modelID + " of product " + id + "\n" + parts + "\nModel/Furniture_XNT" + size));
                model["Length"] = model["ProductLength"] = p["ModelLength"];
                model["Width"] = model["ProductWidth"] = p["ModelWidth"];
                model["Height"] = model["ProductHeight"] = p["ModelHeight"];
                model["U3DFileUrl"] = FileUrl(path);
                model["PlanformUrl"] = image;
                model["Materials"] = new JArray();
                model["SubGroups"] = new JArray();
                foreach (JObject texture in model["Textures"].Cast<JObject>())
                {
                    string url = TextureUrl((string)texture["Image"]);
                    texture.Remove("Image");
                    texture["ModelID"] = modelID;
                    texture["ProductID"] = id;
                    texture["Width"] = 1000;
                    texture["Height"] = 1000;
                    texture["ImageU3DUrl"] = url;
                    texture["ImageUrl"] = url;
                    texture["SmallImageUrl"] = url;
                }
            }
        }

        /// <summary>
        /// Sets each size field beside a URL that this server serves to the length of that file.
        /// </summary>
        public void FillSizes(JContainer root)
        {
            foreach (JObject item in root.DescendantsAndSelf().OfType<JObject>())
            {
                for (int i = 0; i < sizeFields.GetLength(0); i++)
                {
                    string url = (string)item[sizeFields[i, 0]];
                    byte[] file = url != null && url.StartsWith(BaseUrl) ? GetFile(url.Substring(BaseUrl.Length)) : null;
                    if (file != null)
                        item[sizeFields[i, 1]] = file.Length;
                }
            }
        }

        public byte[] GetFile(string path)
        {
            byte[] file;
            return Files.TryGetValue(path, out file) ? file : null;
        }

        /// <summary>
        /// Stores an uploaded file under files/uploads and returns its server path.
        /// </summary>
        public string SaveUpload(string fileName, byte[] content)
        {
            string path = "files/uploads/" + Guid.NewGuid().ToString("N") + "/" + Path.GetFileName(fileName);
            Files[path] = content;
            return path;
        }

        public static string ContentType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".json":
                case ".txt": return "application/json; charset=utf-8";
                case ".html":
                case "": return "text/html; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        /// <summary>
        /// The account behind a customer ID; one the server has not seen is created on first use.
        /// No account is a member and none holds a licence.
        /// </summary>
        public JObject Customer(int id)
        {
            JObject customer;
            if (Customers.TryGetValue(id, out customer))
                return customer;
            customer = new JObject
            {
                ["CustomerID"] = id,
                ["NickName"] = "设计师" + id,
                ["MobilePhoneNumber"] = string.Empty,
                ["ImageUrl"] = TextureUrl("logo"),
                ["CompanyID"] = 1,
                ["CompanyName"] = "示例家居",
                ["PersonalCompanyName"] = string.Empty,
                ["PersonalCompanyLogoUrl"] = TextureUrl("logo"),
                ["AddressDetail"] = string.Empty,
                ["LicenseCode"] = null,
                ["MemberShipExpiredOn"] = null,
                ["CustomerSupportRangeTypes"] = new JArray(0, 1),
                ["CurrentRangeType"] = 1,
                ["IdentityType"] = null,
                ["IsReadRegisterGiftPack"] = false
            };
            Customers[id] = customer;
            return customer;
        }
    }
}
