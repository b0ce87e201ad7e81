// Routes of the server stand-in for the account's clients, house-layout solutions, uploads and plan
// scans, community house types, quotations and AI rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HouseLayoutServer
{
    public partial class ServerApi
    {
        private static readonly string[] clientFields =
        {
            "Name", "Category", "PhoneNumber", "ContactName", "Country", "Provience", "City", "HouseName", "HouseAddress", "HouseType", "WeiXin",
            "ReminderTime", "ReminderContent"
        };

        private JObject Solution(int customerID, string guid)
        {
            return store.Solutions.FirstOrDefault(s => Int(s, "CustomerID") == customerID && Str(s, "SolutionGUID") == guid);
        }

        [Api]
        private JObject GetCustomerClients(JObject r)
        {
            if (Account(r) == null)
                return NotSignedIn();
            string name = Str(r, "Name");
            var clients = store.Clients.Where(c => Int(c, "CustomerID") == Int(r, "CustomerID") && (name.Length == 0 || Str(c, "Name").Contains(name)))
                .OrderByDescending(c => Str(c, "UpdatedOn")).ThenByDescending(c => Int(c, "ID"));
            return Ok(Paged(clients, r, "Items", 8));
        }

        /// <summary>
        /// A client whose GUID the account already has is updated; the reply's Result is its ID.
        /// </summary>
        [Api]
        private JObject CreateCustomerClient(JObject r)
        {
            if (Account(r) == null)
                return NotSignedIn();
            JToken data = r["ClientData"] as JObject ?? new JObject();
            if (Str(data, "Name").Trim().Length == 0)
                return Fail("客户名称不能为空");
            string guid = Str(data, "GUID");
            JObject client = store.Clients.FirstOrDefault(c => Int(c, "CustomerID") == Int(r, "CustomerID") && guid.Length > 0 && Str(c, "GUID") == guid);
            if (client == null)
            {
                client = new JObject
                {
                    ["ID"] = store.NewID(),
                    ["GUID"] = guid.Length > 0 ? guid : Guid.NewGuid().ToString(),
                    ["CustomerID"] = Int(r, "CustomerID"),
                    ["CreatedOn"] = ServerStore.Now()
                };
                store.Clients.Add(client);
            }
            foreach (string field in clientFields)
                client[field] = Str(data, field);
            client["UpdatedOn"] = ServerStore.Now();
            return Ok(client["ID"]);
        }

        [Api]
        private JObject GetHouseLayoutSolutions(JObject r)
        {
            int customerID = Int(r, "LoginCustomerID");
            if (customerID <= 0)
                return NotSignedIn();
            int? clientID = r["SolutionCustomerID"] == null || r["SolutionCustomerID"].Type == JTokenType.Null ? (int?)null : Int(r, "SolutionCustomerID");
            string name = Str(r, "SolutionName");
            var solutions = store.Solutions.Where(s => Int(s, "CustomerID") == customerID
                    && (clientID == null || clientID <= 0 || Int(s["Summary"], "ClientID") == clientID)
                    && (name.Length == 0 || Str(s["Summary"], "SolutionName").Contains(name))
                    && (!Bool(r, "IsOlnyCustomerFavorite") || IsFavorite(customerID, solutionFavorite, Str(s, "SolutionGUID"))))
                .OrderByDescending(s => Str(s["Summary"], "UpdatedOn")).Select(s =>
                {
                    JObject summary = (JObject)s["Summary"].DeepClone();
                    summary["IsCustomerFavorite"] = IsFavorite(customerID, solutionFavorite, Str(s, "SolutionGUID"));
                    return summary;
                });
            return Ok(Paged(solutions, r, "Solutions", 8));
        }

        [Api]
        private JObject GetHouseLayoutSolutionDetail(JObject r)
        {
            JObject solution = Solution(Int(r, "CustomerID"), Str(r, "SolutionGUID"));
            if (solution == null)
                return Fail("方案不存在或已删除");
            JObject detail = (JObject)solution["Detail"].DeepClone();
            detail["IsCustomerFavourite"] = IsFavorite(Int(r, "CustomerID"), solutionFavorite, Str(solution, "SolutionGUID"));
            detail["FavouriteCount"] = store.Favorites.Count(f => (int)f["Type"] == solutionFavorite && (string)f["ObjectID"] == Str(solution, "SolutionGUID"));
            detail["SummaryItem"] = solution["Summary"].DeepClone();
            return Ok(detail);
        }

        [Api]
        private JObject DeleteHouseLayoutSolution(JObject r)
        {
            JObject solution = Solution(Int(r, "CustomerID"), Str(r, "GUID"));
            if (solution == null)
                return Fail("方案不存在或已删除");
            store.Solutions.Remove(solution);
            store.Files.Remove(Str(solution, "JsonPath"));
            return Ok(new JObject { ["DeleteGUID"] = solution["SolutionGUID"] });
        }

        /// <summary>
        /// Keeps the design JSON (served at JsonUrl) with its pictures, whose local paths point to
        /// the files uploaded with it. A known GUID updates that solution.
        /// </summary>
        [Api]
        private JObject SaveHouseLayoutSolution(JObject r)
        {
            JObject customer = Account(r);
            if (customer == null)
                return NotSignedIn();
            JObject design;
            try
            {
                design = JObject.Parse(Str(r, "SolutionJson"));
            }
            catch (JsonException)
            {
                return Fail("方案数据格式错误");
            }
            string guid = Str(design, "gUID");
            if (guid.Length == 0)
                return Fail("方案GUID为空");
            Dictionary<string, string> files = SaveFiles(r);
            JArray images = new JArray();
            foreach (JToken texture in design["solutionTextures"] as JArray ?? new JArray())
            {
                if (texture.Type != JTokenType.Object)
                    continue;
                string image = Uploaded(files, Str(texture, "downLoadUrl"));
                string small = Uploaded(files, Str(texture, "SmallImageUrl")) ?? image;
                if (image == null)
                    continue;
                texture["downLoadUrl"] = image;
                texture["SmallImageUrl"] = small;
                images.Add(new JObject
                {
                    ["GUID"] = texture["gUID"],
                    ["RoomGUID"] = texture["RoomGUID"],
                    ["Type"] = Int(texture, "Type"),
                    ["IsMainImage"] = Bool(texture, "isMainPhoto"),
                    ["ImageURL"] = image,
                    ["SmallImageURL"] = small,
                    ["CloudRenderID"] = texture["CloudRenderID"]
                });
            }
            JToken main = images.FirstOrDefault(i => (bool)i["IsMainImage"]) ?? images.FirstOrDefault();
            JObject given = r["Client"] as JObject ?? new JObject();
            JObject client = store.Clients.FirstOrDefault(c => Int(c, "CustomerID") == Int(r, "CustomerID") && Str(c, "GUID") == Str(given, "GUID")) ?? given;
            JObject solution = Solution(Int(r, "CustomerID"), guid);
            if (solution == null)
            {
                solution = new JObject { ["SolutionID"] = store.NewID(), ["SolutionGUID"] = guid, ["CustomerID"] = Int(r, "CustomerID"), ["CreatedOn"] = ServerStore.Now() };
                store.Solutions.Add(solution);
            }
            int id = (int)solution["SolutionID"];
            design["id"] = id;
            string jsonPath = "files/solutions/" + guid + ".json";
            store.Files[jsonPath] = System.Text.Encoding.UTF8.GetBytes(design.ToString(Formatting.None));
            solution["JsonPath"] = jsonPath;
            string name = Str(design, "name").Length > 0 ? Str(design, "name") : "未命名方案";
            int providerVersion = Math.Max(1, Int(design, "ProviderVersion"));
            solution["Summary"] = new JObject
            {
                ["SolutionID"] = id,
                ["SolutionGUID"] = guid,
                ["SolutionCustomerID"] = Int(client, "ID"),
                ["CompanyID"] = customer["CompanyID"],
                ["CompanyName"] = customer["CompanyName"],
                ["SolutionName"] = name,
                ["CreatedOn"] = solution["CreatedOn"],
                ["UpdatedOn"] = ServerStore.Now(),
                ["CreatedTime"] = solution["CreatedOn"],
                ["MainImageFullName"] = main == null ? store.TextureUrl("render") : main["ImageURL"],
                ["SmallImageFullName"] = main == null ? store.TextureUrl("render") : main["SmallImageURL"],
                ["UserID"] = Int(r, "CustomerID"),
                ["Status"] = 1,
                ["StatusName"] = "已保存",
                ["SolutionRangeType"] = Int(r, "SolutionRangeType"),
                ["ProviderType"] = Math.Max(1, Int(design, "ProviderType")),
                ["ProviderVersion"] = providerVersion,
                ["ClientID"] = Int(client, "ID") > 0 ? Int(client, "ID") : (int?)null,
                ["ClientGUID"] = Str(client, "GUID"),
                ["ClientName"] = Str(client, "Name"),
                ["ClientPhoneNumber"] = Str(client, "PhoneNumber")
            };
            JToken area = design["houseSolutionArea"];
            solution["Detail"] = new JObject
            {
                ["ID"] = id,
                ["CutomerID"] = Int(r, "CustomerID"),
                ["GUID"] = guid,
                ["Name"] = name,
                ["SolutionUserGUID"] = Str(client, "GUID"),
                ["JsonUrl"] = store.FileUrl(jsonPath),
                ["SolutionRangeType"] = Int(r, "SolutionRangeType"),
                ["ProviderType"] = Math.Max(1, Int(design, "ProviderType")),
                ["ProviderVersion"] = providerVersion,
                ["Rooms"] = new JArray(),
                ["Products"] = new JArray(),
                ["Images"] = images,
                ["SolutionArea"] = new JObject
                {
                    ["SolutionGUID"] = guid,
                    ["Province"] = area == null || area.Type != JTokenType.Object ? string.Empty : Str(area, "Province"),
                    ["City"] = area == null || area.Type != JTokenType.Object ? string.Empty : Str(area, "City"),
                    ["County"] = area == null || area.Type != JTokenType.Object ? string.Empty : Str(area, "County"),
                    ["CommunityName"] = area == null || area.Type != JTokenType.Object ? string.Empty : Str(area, "CommunityName")
                }
            };
            return Ok(new JObject { ["SolutionID"] = id, ["SolutionGUID"] = guid, ["JsonUrl"] = store.FileUrl(jsonPath) });
        }

        [Api]
        private JObject UploadFiles(JObject r)
        {
            JArray result = new JArray();
            foreach (JToken file in r["Files"] as JArray ?? new JArray())
            {
                string path = store.SaveUpload(Str(file, "FileName"), Convert.FromBase64String(Str(file, "Content")));
                result.Add(new JObject { ["ClientFileName"] = file["FileName"], ["ServerPathInfo"] = path, ["FileUrl"] = store.FileUrl(path) });
            }
            return result.Count == 0 ? Fail("没有收到上传的文件") : Ok(result);
        }

        /// <summary>
        /// Reads the uploaded plan image's size and lays the walls of the seed outline for the scan
        /// type (1-3) over it, in image pixels.
        /// </summary>
        [Api]
        private JObject ScanCoreHouseLayoutDiagram(JObject r)
        {
            byte[] image = store.GetFile(Str(r, "TmpFileLocalPath"));
            if (image == null)
                return Fail("户型图不存在,请重新上传");
            int width, height;
            ImageSize(image, out width, out height);
            int scanType = Math.Min(3, Math.Max(1, Int(r, "ScanType")));
            JToken outline = store.Service["Scans"][scanType - 1];
            List<string> guids = outline["Points"].Select(p => Guid.NewGuid().ToString()).ToList();
            JObject scan = new JObject
            {
                ["PointList"] = new JArray(outline["Points"].Select((p, i) => new JObject
                {
                    ["gUID"] = guids[i],
                    ["x"] = Math.Round((double)p[0] * width, 1),
                    ["y"] = Math.Round((double)p[1] * height, 1),
                    ["deleteStatus"] = 0
                })),
                ["WallList"] = new JArray(outline["Walls"].Select(w => new JObject { ["BeginPointGUID"] = guids[(int)w[0]], ["EndPointGUID"] = guids[(int)w[1]] }))
            };
            return Ok(new JObject { ["Json"] = scan.ToString(Formatting.None), ["AppliedScanType"] = scanType });
        }

        /// <summary>
        /// Width and height from a PNG or JPEG header; 1000 by 750 for anything else.
        /// </summary>
        private static void ImageSize(byte[] data, out int width, out int height)
        {
            width = 1000;
            height = 750;
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return;
            }
            for (int i = 2; data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                if (data[i] != 0xFF)
                    return;
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return;
                }
                i += 2 + ((data[i + 2] << 8) | data[i + 3]);
            }
        }

        [Api]
        private JObject GetCommunityNames(JObject r)
        {
            string query = Str(r, "QueryCommunityName");
            return Ok(new JArray(store.Service["Communities"].Where(c =>
                (Str(r, "ProvienceName").Length == 0 || Str(c, "ProvienceName").StartsWith(Str(r, "ProvienceName")))
                && (Str(r, "CityName").Length == 0 || Str(c, "CityName").StartsWith(Str(r, "CityName")))
                && Str(c, "CommunityName").Contains(query)).Select(c => c.DeepClone())));
        }

        [Api]
        private JObject GetSolutionJsons(JObject r)
        {
            var found = store.Service["SolutionJsons"].Where(s => Str(s, "CommunityName") == Str(r, "CommunityName")
                && (Str(r, "CityName").Length == 0 || Str(s, "CityName").StartsWith(Str(r, "CityName"))));
            return Ok(Paged(found, r, "SolutionJsons", 10));
        }

        /// <summary>
        /// Keeps the quotation by its GUID; the cover image key names the uploaded cover.
        /// </summary>
        [Api]
        private JObject SaveQuotationOrder2V(JObject r)
        {
            JObject customer = Account(r);
            if (customer == null)
                return NotSignedIn();
            JArray details = r["Details"] as JArray ?? new JArray();
            if (details.Count == 0)
                return Fail("报价单没有产品");
            string guid = Str(r, "GUID").Length > 0 ? Str(r, "GUID") : Guid.NewGuid().ToString();
            Dictionary<string, string> files = SaveFiles(r);
            JObject order = store.Quotations.FirstOrDefault(q => Str(q, "GUID") == guid);
            if (order == null)
            {
                order = new JObject { ["ID"] = store.NewID(), ["RunningNumber"] = store.Quotations.Count + 1 };
                store.Quotations.Add(order);
            }
            foreach (JProperty field in r.Properties().Where(p => p.Name != "Files"))
                order[field.Name] = field.Value.DeepClone();
            string cover;
            order["GUID"] = guid;
            order["CompanyName"] = customer["CompanyName"];
            order["IsDeleted"] = false;
            if (files.TryGetValue(Str(r, "CoverImageKey"), out cover))
                order["CoverImageUrl"] = store.FileUrl(cover);
            else if (order["CoverImageUrl"] == null)
                order["CoverImageUrl"] = string.Empty;
            order["Seller"] = new JObject { ["OrderID"] = order["ID"], ["Nickname"] = customer["NickName"], ["CompanyName"] = customer["CompanyName"], ["SellerPhoneNumber"] = customer["MobilePhoneNumber"] };
            order["DisplayCategories"] = new JArray(details.GroupBy(d => Int(d, "DisplayCategoryID")).Select(g => new JObject
            {
                ["ID"] = g.Key,
                ["Name"] = Str(g.First(), "RoomName"),
                ["TotalProductCount"] = g.Sum(d => Int(d, "ProductCount")),
                ["TotalAmount"] = (int)g.Sum(d => (double)(d["ModifiedPrice"] ?? 0) * Int(d, "ProductCount")),
                ["Details"] = new JArray(g.Select(d => d.DeepClone()))
            }));
            if (Str(r, "CreatedTime").Length == 0)
                order["CreatedTime"] = ServerStore.Now();
            return Ok(new JObject { ["SaleOrderNumber"] = "BJ" + order["ID"], ["RunningNumber"] = order["RunningNumber"].ToString(), ["ResultType"] = 1 });
        }

        /// <summary>
        /// HasSubmitToFinanceAuditingFlag "1" lists the orders sent to finance, "0" the others and
        /// "2" all.
        /// </summary>
        [Api]
        private JObject GetQuotationOrders(JObject r)
        {
            string flag = Str(r, "HasSubmitToFinanceAuditingFlag");
            var orders = store.Quotations.Where(q => Int(q, "CustomerID") == Int(r, "CustomerID")
                    && (Str(r, "ClientGUID").Length == 0 || Str(q["Client"] as JObject ?? new JObject(), "GUID") == Str(r, "ClientGUID"))
                    && (flag == "2" || flag.Length == 0 || (Bool(q, "IsSendingFinanceAuditing") ? "1" : "0") == flag))
                .Reverse().Select(q =>
                {
                    JObject copy = (JObject)q.DeepClone();
                    copy.Remove("Version");
                    copy.Remove("CoverImageKey");
                    copy.Remove("IsSendingFinanceAuditing");
                    return copy;
                });
            return Ok(Paged(orders, r, "Orders", 15));
        }

        [Api]
        private JObject ExportQuotationOrder(JObject r)
        {
            if (!store.Quotations.Any(q => Str(q, "GUID") == Str(r, "GUID")))
                return Fail("报价单不存在");
            if (!System.Text.RegularExpressions.Regex.IsMatch(Str(r, "ReceivingEmailAddress"), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return Fail("请输入正确的邮箱地址");
            store.Exports.Add(new JObject { ["GUID"] = r["GUID"], ["Email"] = r["ReceivingEmailAddress"], ["CreatedOn"] = ServerStore.Now() });
            return Ok();
        }

        [Api]
        private JObject GetAIRoomTypes(JObject r)
        {
            return Ok(store.Service["AIRoomTypes"].DeepClone());
        }

        [Api]
        private JObject GetAIRooms(JObject r)
        {
            bool anyStyle = r["StyleID"] == null || r["StyleID"].Type == JTokenType.Null;
            int type = Int(r, "RoomType"); // 0: every room type
            var rooms = store.Service["AIRooms"].Where(a => (type == 0 || Int(a, "RoomType") == type) && (anyStyle || Int(a, "StyleID") == Int(r, "StyleID")));
            return Ok(Paged(rooms, r, "Rooms", 4));
        }
    }
}
