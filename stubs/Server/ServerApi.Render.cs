// Render routes of the server stand-in: render coins, configuration, tasks, pictures and shared
// panorama and tour links. Coins are bought, and nothing here sells them, so a balance starts at 0.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace HouseLayoutServer
{
    public partial class ServerApi
    {
        // A task is finished this many seconds after it was submitted.
        private const double renderSeconds = 6;

        private double Balance(int customerID)
        {
            return store.CoinLedger.Where(c => (int)c["CustomerID"] == customerID).Sum(c => (double)c["ChangeAmount"]);
        }

        private JToken Resolution(int id)
        {
            return store.RenderConfig["ImageScale"].SelectMany(s => s["Resolution"]).FirstOrDefault(res => (int)res["ID"] == id);
        }

        /// <summary>
        /// Charges the resolution's coins and queues the task; null when the balance is short.
        /// </summary>
        private JObject NewRenderTask(int customerID, JToken resolution, JToken from)
        {
            double coin = (double)resolution["Coin"];
            double balance = Balance(customerID);
            if (balance < coin)
                return null;
            int id = store.NewID();
            store.CoinLedger.Add(new JObject
            {
                ["CustomerID"] = customerID,
                ["CreatedOn"] = ServerStore.Now(),
                ["ChangeType"] = 2,
                ["Note"] = "渲染 " + resolution["DisplayName"],
                ["Reference"] = id.ToString(),
                ["BeforeBalance"] = balance,
                ["ChangeAmount"] = -coin,
                ["AfterBalance"] = balance - coin
            });
            JObject task = new JObject
            {
                ["ID"] = id,
                ["CustomerID"] = customerID,
                ["ResolutionID"] = resolution["ID"],
                ["ExportImageType"] = resolution["ImageType"],
                ["SolutionGUID"] = Str(from, "SolutionGUID"),
                ["RoomGUID"] = Str(from, "RoomGUID"),
                ["ImageGUID"] = Str(from, "ImageGUID").Length > 0 ? Str(from, "ImageGUID") : Guid.NewGuid().ToString(),
                ["SubmittedAt"] = DateTime.Now,
                ["CreatedOn"] = ServerStore.Now()
            };
            store.RenderTasks.Add(task);
            return task;
        }

        [Api]
        private JObject GetRenderCoin(JObject r)
        {
            return Account(r) == null ? NotSignedIn() : Ok(Balance(Int(r, "CustomerID")));
        }

        [Api]
        private JObject GetRenderConfig(JObject r)
        {
            return Ok(store.RenderConfig.DeepClone());
        }

        [Api]
        private JObject SubmitRender(JObject r)
        {
            if (Account(r) == null)
                return NotSignedIn();
            JToken resolution = Resolution(Int(r, "ExportImageResolutionID"));
            if (resolution == null)
                return Fail("渲染分辨率不存在");
            if (Str(r, "InputJson").Length == 0)
                return Fail("渲染数据为空");
            JObject task = NewRenderTask(Int(r, "CustomerID"), resolution, r);
            if (task == null)
                return Fail("渲染币不足");
            int pending = store.RenderTasks.Count(t => (int)t["CustomerID"] == Int(r, "CustomerID") && Progress(t) < 100);
            return Ok(new JObject { ["RenderTaskID"] = task["ID"], ["PendingProejectsCount"] = pending });
        }

        private static int Progress(JToken task)
        {
            double seconds = (DateTime.Now - (DateTime)task["SubmittedAt"]).TotalSeconds;
            return (int)Math.Min(100, seconds / renderSeconds * 100);
        }

        /// <summary>
        /// 1 rendering (with Progress), 3 done (with the picture), 4 unknown task.
        /// </summary>
        [Api]
        private JObject GetRenderProjectStatus(JObject r)
        {
            JArray result = new JArray();
            foreach (int id in (r["RenderProjectIDList"] as JArray ?? new JArray()).Values<int>())
            {
                JObject task = store.RenderTasks.FirstOrDefault(t => (int)t["ID"] == id && (int)t["CustomerID"] == Int(r, "CustomerID"));
                if (task == null)
                {
                    result.Add(new JObject { ["ID"] = id, ["Status"] = 4, ["Progress"] = 0, ["ErrorMessage"] = "渲染任务不存在" });
                    continue;
                }
                int progress = Progress(task);
                JObject status = new JObject { ["ID"] = id, ["Status"] = progress < 100 ? 1 : 3, ["Progress"] = progress, ["ExportImageType"] = task["ExportImageType"], ["MaxStartTime"] = task["CreatedOn"] };
                if (progress >= 100)
                {
                    status["RenderCompleted"] = task["CreatedOn"];
                    status["ExportImageUrl"] = store.TextureUrl("render");
                    status["ExportSmallImageUrl"] = store.TextureUrl("render");
                    if ((int)task["ExportImageType"] == 3)
                        status["PanoUrl"] = AddPage("pano/" + task["ImageGUID"], "全景图", new[] { store.TextureUrl("render") });
                }
                result.Add(status);
            }
            return Ok(result);
        }

        /// <summary>
        /// For each task, the resolutions of its picture type larger than the one it was made at.
        /// </summary>
        [Api]
        private JObject GetValidResolutionForRenderID(JObject r)
        {
            JArray result = new JArray();
            foreach (int id in (r["RenderIDs"] as JArray ?? new JArray()).Values<int>())
            {
                JObject task = store.RenderTasks.FirstOrDefault(t => (int)t["ID"] == id);
                JToken current = task == null || task["ResolutionID"] == null ? null : Resolution((int)task["ResolutionID"]);
                IEnumerable<int> larger = current == null ? Enumerable.Empty<int>() : store.RenderConfig["ImageScale"].SelectMany(s => s["Resolution"])
                    .Where(res => (int)res["ImageType"] == (int)current["ImageType"] && (int)res["Width"] > (int)current["Width"]).Select(res => (int)res["ID"]);
                result.Add(new JObject { ["ID"] = id, ["ResolutionValid"] = new JArray(larger) });
            }
            return Ok(result);
        }

        [Api]
        private JObject RenderWithNewResolution(JObject r)
        {
            JObject old = store.RenderTasks.FirstOrDefault(t => (int)t["ID"] == Int(r, "RenderID") && (int)t["CustomerID"] == Int(r, "CustomerID"));
            JToken resolution = Resolution(Int(r, "ExportImageResolutionID"));
            if (old == null || resolution == null)
                return Fail("渲染任务不存在");
            JObject task = NewRenderTask(Int(r, "CustomerID"), resolution, old);
            return task == null ? Fail("渲染币不足") : Ok(new JObject { ["RenderTaskID"] = task["ID"] });
        }

        /// <summary>
        /// ChangeTypeFlag 1 lists the coins bought, 2 the coins spent.
        /// </summary>
        [Api]
        private JObject GetCoinHistory(JObject r)
        {
            int customerID = Int(r, "CustomerID");
            List<JObject> mine = store.CoinLedger.Where(c => (int)c["CustomerID"] == customerID).ToList();
            int flag = Int(r, "ChangeTypeFlag");
            var items = mine.Where(c => flag == 0 || (int)c["ChangeType"] == flag).Reverse<JObject>();
            JObject result = new JObject { ["ChangeItems"] = Paged(items, r, "Items", 10) };
            if (Int(r, "IsNeedSummaryAmounts") == 1)
            {
                result["SummaryAmounts"] = new JObject
                {
                    ["CurrentBalance"] = Balance(customerID),
                    ["TotalBuyAmount"] = mine.Where(c => (double)c["ChangeAmount"] > 0).Sum(c => (double)c["ChangeAmount"]),
                    ["TotalUsedAmount"] = -mine.Where(c => (double)c["ChangeAmount"] < 0).Sum(c => (double)c["ChangeAmount"]),
                    ["TotalMakingAmount"] = 0
                };
            }
            return Ok(result);
        }

        /// <summary>
        /// The finished renders and shared tours of the client's solutions, newest first.
        /// </summary>
        [Api]
        private JObject GetRenderImages(JObject r)
        {
            int customerID = Int(r, "UserID");
            Dictionary<string, JToken> solutions = store.Solutions.Where(s => Int(s, "CustomerID") == customerID && Int(s["Summary"], "ClientID") == Int(r, "ClientID"))
                .ToDictionary(s => Str(s, "SolutionGUID"), s => s["Summary"]);
            var images = store.RenderTasks.Where(t => (int)t["CustomerID"] == customerID && solutions.ContainsKey(Str(t, "SolutionGUID")) && (Progress(t) >= 100 || t["TourUrl"] != null))
                .Reverse<JObject>().Select(t => new JObject
                {
                    ["ImageUrl"] = t["TourUrl"] != null ? t["ImageUrl"] : store.TextureUrl("render"),
                    ["SmallImageUrl"] = t["TourUrl"] != null ? t["ImageUrl"] : store.TextureUrl("render"),
                    ["ImageType"] = t["TourUrl"] != null ? 5 : (int)t["ExportImageType"],
                    ["CreateDate"] = t["CreatedOn"],
                    ["ImageGUID"] = t["ImageGUID"],
                    ["ClientGUID"] = solutions[Str(t, "SolutionGUID")]["ClientGUID"],
                    ["ClientID"] = Int(r, "ClientID"),
                    ["CloudRenderID"] = t["ID"],
                    ["Panourl"] = t["TourUrl"] ?? (store.FileUrl("pano/" + t["ImageGUID"]))
                });
            return Ok(Paged(images, r, "Images", 8));
        }

        /// <summary>
        /// Replaces a picture of the solution with the uploaded filtered big and small images.
        /// </summary>
        [Api]
        private JObject UpdateImageWithFilter(JObject r)
        {
            Dictionary<string, string> files = SaveFiles(r);
            string big, small;
            if (!files.TryGetValue(Str(r, "ImageStream"), out big) || !files.TryGetValue(Str(r, "SmallImageStream"), out small))
                return Fail("图片上传失败");
            JObject solution = store.Solutions.FirstOrDefault(s => Str(s, "SolutionGUID") == Str(r, "SolutionGUID"));
            if (solution == null)
                return Fail("方案不存在或已删除");
            JArray images = (JArray)solution["Detail"]["Images"];
            JToken image = images.FirstOrDefault(i => Str(i, "GUID") == Str(r, "ImageGUID"));
            if (image == null)
            {
                image = new JObject { ["GUID"] = Str(r, "ImageGUID"), ["Type"] = 1, ["IsMainImage"] = false };
                images.Add(image);
            }
            image["ImageURL"] = store.FileUrl(big);
            image["SmallImageURL"] = store.FileUrl(small);
            return Ok(new JObject { ["ImageGUID"] = Str(r, "ImageGUID"), ["ImageURL"] = image["ImageURL"], ["SmallImageURL"] = image["SmallImageURL"] });
        }

        [Api]
        private JObject RenderHousePanorama(JObject r)
        {
            if (Str(r, "ImageURL").Length == 0)
                return Fail("图片地址不存在");
            string guid = Str(r, "ImageGUID").Length > 0 ? Str(r, "ImageGUID") : Guid.NewGuid().ToString();
            return Ok(AddPage("pano/" + guid, "全景图", new[] { Str(r, "ImageURL") }));
        }

        /// <summary>
        /// A tour of the chosen panoramas; it is listed with the client's pictures as type 5.
        /// </summary>
        [Api]
        private JObject GenerateKrPanoNavUrl(JObject r)
        {
            JArray panoramas = r["PanoImages"] as JArray ?? new JArray();
            if (panoramas.Count == 0)
                return Fail("请选择全景图");
            string guid = Guid.NewGuid().ToString();
            string title = Str(r, "PanoNavName").Length > 0 ? Str(r, "PanoNavName") : "全景漫游";
            string url = AddPage("tour/" + guid, title, panoramas.Select(p => Str(p, "SmallImageUrl")));
            store.RenderTasks.Add(new JObject
            {
                ["ID"] = store.NewID(),
                ["CustomerID"] = Int(r, "CustomerID"),
                ["SolutionGUID"] = Str(r, "SolutionGUID"),
                ["ImageGUID"] = guid,
                ["ImageUrl"] = Str(r, "FrontCoverImageUrl").Length > 0 ? Str(r, "FrontCoverImageUrl") : Str(panoramas[0], "SmallImageUrl"),
                ["TourUrl"] = url,
                ["ExportImageType"] = 5,
                ["SubmittedAt"] = DateTime.Now,
                ["CreatedOn"] = ServerStore.Now()
            });
            return Ok(url);
        }
    }
}
