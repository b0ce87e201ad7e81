// Catalogue routes of the server stand-in: menus, categories, products, materials, favourites, logs.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace HouseLayoutServer
{
    public partial class ServerApi
    {
        private const int productFavorite = 1;
        private const int solutionFavorite = 3;

        private bool IsFavorite(int customerID, int type, object objectID)
        {
            return store.Favorites.Any(f => (int)f["CustomerID"] == customerID && (int)f["Type"] == type && (string)f["ObjectID"] == objectID.ToString());
        }

        /// <summary>
        /// A product as one customer sees it: a members-only product cannot be shown (no account is a
        /// member), and IsCustomerFavorite is that customer's.
        /// </summary>
        private JObject ProductFor(JObject product, int customerID)
        {
            JObject p = (JObject)product.DeepClone();
            p["CanShow"] = !Bool(product, "VipOnly");
            p["IsCustomerFavorite"] = IsFavorite(customerID, productFavorite, product["ID"]);
            p.Remove("VipOnly");
            p.Remove("ExtraValues");
            p.Remove("ParentID");
            return p;
        }

        private JObject Product(int id)
        {
            return store.Products.FirstOrDefault(p => (int)p["ID"] == id);
        }

        /// <summary>
        /// The menu and the menus under it.
        /// </summary>
        private HashSet<int> MenuIDs(int menuID)
        {
            JObject menu = store.Menus.DescendantsAndSelf().OfType<JObject>().FirstOrDefault(m => m["SubMenus"] != null && (int)m["ID"] == menuID);
            return menu == null ? new HashSet<int> { menuID } : new HashSet<int>(menu.DescendantsAndSelf().OfType<JObject>().Where(m => m["SubMenus"] != null).Select(m => (int)m["ID"]));
        }

        /// <summary>
        /// The products a GetProductsRequestData asks for.
        /// </summary>
        private IEnumerable<JObject> FindProducts(JObject r)
        {
            int customerID = Int(r, "CustomerID");
            IEnumerable<JObject> found = store.Products;
            if (Int(r, "ClientMenuID") > 0)
            {
                HashSet<int> menus = MenuIDs(Int(r, "ClientMenuID"));
                found = found.Where(p => menus.Contains(Int(p, "ClientMenuID")));
            }
            string key = Str(r, "SearchKey");
            if (key.Length > 0)
                found = found.Where(p => new[] { "Name", "BrandName", "Style", "Meterial", "SeriesName" }.Any(f => Str(p, f).Contains(key)));
            foreach (string field in new[] { "Meterial", "Style", "BrandName", "SeriesName" })
            {
                string value = Str(r, field);
                if (value.Length > 0 && value != "全部")
                    found = found.Where(p => Str(p, field) == value);
            }
            if (Bool(r, "IsOlnyCustomerFavorite"))
                found = found.Where(p => IsFavorite(customerID, productFavorite, p["ID"]));
            if (Bool(r, "IsOnlyPendingProductModelTest"))
                found = found.Where(p => Int(p, "ModelQCStatus") == 0);
            if (r["ToPrice"] != null && (double)r["ToPrice"] > 0)
                found = found.Where(p => (double)p["DefaultFinallyPrice"] >= (double)r["FromPrice"] && (double)p["DefaultFinallyPrice"] <= (double)r["ToPrice"]);
            foreach (JToken extra in r["ProdutExtraValues"] as JArray ?? new JArray())
            {
                List<string> values = (extra["Values"] as JArray ?? new JArray()).Values<string>().Where(v => v != "全部").ToList();
                if (values.Count > 0)
                    found = found.Where(p => (p["ExtraValues"] as JArray ?? new JArray()).Values<string>().Any(values.Contains));
            }
            return found;
        }

        private JObject ProductPage(IEnumerable<JObject> products, JObject r, int pageSize)
        {
            int customerID = Int(r, "CustomerID");
            return Ok(Paged(products.Select(p => ProductFor(p, customerID)), r, "Products", pageSize));
        }

        [Api]
        private JObject GetClientMenuMetaData(JObject r)
        {
            return Ok(store.Menus.DeepClone());
        }

        [Api]
        private JObject GetCategoryConfig(JObject r)
        {
            return new JObject
            {
                ["CategoryConfig"] = store.Categories["CategoryConfig"].DeepClone(),
                ["ActionResult"] = new JObject { ["Result"] = "Success", ["Message"] = string.Empty }
            };
        }

        [Api]
        private JObject GetProductCategoryABCs(JObject r)
        {
            return Ok(store.Categories["Categories"].DeepClone());
        }

        [Api]
        private JObject GetProducts(JObject r)
        {
            return ProductPage(FindProducts(r), r, 10);
        }

        [Api]
        private JObject GetCustomerMiniProducts(JObject r)
        {
            return ProductPage(store.Products.Where(p => Bool(p, "IsMiniVersion")), r, 10);
        }

        [Api]
        private JObject GetProductSummaries(JObject r)
        {
            string[] fields = { "ID", "CategoryID", "CanUseIn3D", "Name", "Title", "BrandName", "BrandID", "SeriesName", "Style", "Meterial", "MiddleImageURL",
                "ProductCompanyID", "IsMaterial", "CanSell", "DefaultFinallyPrice", "DefaultCrossedPrice", "DefaultPriceID", "PublishDate" };
            var summaries = FindProducts(r).Select(p =>
            {
                JObject s = new JObject(fields.Select(f => new JProperty(f, p[f])));
                s["DraftID"] = p["ID"];
                s["UpdatedOn"] = p["PublishDate"];
                s["AreaSizeSquareMeters"] = p["AreaSizeSquareMeters"] ?? 0;
                s["ProductDetailURL"] = store.FileUrl("files/textures/product.png");
                return s;
            });
            return Ok(Paged(summaries, r, "Products", 24));
        }

        [Api]
        private JObject GetFilterData(JObject r)
        {
            HashSet<int> menus = MenuIDs(Int(r, "ClientMenuID"));
            List<JObject> products = store.Products.Where(p => menus.Contains(Int(p, "ClientMenuID"))).ToList();
            HashSet<int> categories = new HashSet<int>(products.Select(p => Int(p, "CategoryID")));
            JArray extra = new JArray();
            foreach (JToken conf in store.Categories["ExtraData"].Where(e => categories.Contains(Int(e, "CategoryID"))))
                foreach (string value in conf["Values"].Values<string>())
                    extra.Add(new JObject { ["ConfID"] = conf["ConfID"], ["ConfDescription"] = conf["ConfDescription"], ["Value"] = value });
            return Ok(new JObject
            {
                ["Materials"] = new JArray(products.Select(p => Str(p, "Meterial")).Distinct()),
                ["Styles"] = new JArray(products.Select(p => Str(p, "Style")).Distinct()),
                ["ProductExtraData"] = extra
            });
        }

        /// <summary>
        /// Brands, series, styles, materials, price ranges and extra values per category of the
        /// products in the menu (all products without one).
        /// </summary>
        [Api]
        private JObject GetCategoryMeta(JObject r)
        {
            HashSet<int> menus = Int(r, "ClientMenuID") > 0 ? MenuIDs(Int(r, "ClientMenuID")) : null;
            var groups = store.Products.Where(p => menus == null || menus.Contains(Int(p, "ClientMenuID"))).GroupBy(p => Int(p, "CategoryID")).ToList();
            Func<string, JArray> names = field => new JArray(groups.Select(g => new JObject
            {
                ["CategoryID"] = g.Key,
                ["Names"] = new JArray(g.Select(p => Str(p, field)).Distinct())
            }));
            JArray brandSeries = new JArray(groups.Select(g => new JObject
            {
                ["CategoryID"] = g.Key,
                ["Brands"] = new JArray(g.GroupBy(p => Int(p, "BrandID")).Select(b => new JObject
                {
                    ["ID"] = b.Key,
                    ["Name"] = Str(b.First(), "BrandName"),
                    ["Sequence"] = b.Key,
                    ["Series"] = new JArray(b.GroupBy(p => Int(p, "SeriesID")).Select(s => new JObject { ["ID"] = s.Key, ["Name"] = Str(s.First(), "SeriesName"), ["Sequence"] = s.Key }))
                }))
            }));
            JArray prices = new JArray(groups.Select(g => new JObject
            {
                ["CategoryID"] = g.Key,
                ["PriceRanges"] = new JArray(store.Categories["PriceRanges"].Select(range =>
                {
                    JObject copy = (JObject)range.DeepClone();
                    copy["_CategoryID"] = g.Key;
                    return copy;
                }))
            }));
            JArray extra = new JArray(groups.Select(g => new JObject
            {
                ["CategoryID"] = g.Key,
                ["ExtraDatas"] = new JArray(store.Categories["ExtraData"].Where(e => Int(e, "CategoryID") == g.Key)
                    .Select(e => new JObject { ["ConfID"] = e["ConfID"], ["Description"] = e["ConfDescription"], ["Values"] = e["Values"].DeepClone() }))
            }));
            var brands = groups.SelectMany(g => g).GroupBy(p => Str(p, "BrandName"));
            return Ok(new JObject
            {
                ["BrandSeries"] = brandSeries,
                ["BrandNames"] = names("BrandName"),
                ["Styles"] = names("Style"),
                ["Materials"] = names("Meterial"),
                ["PriceRangs"] = prices,
                ["ProductExtraData"] = extra,
                ["BrandSequences"] = new JArray(brands.Select(b => new JObject { ["Name"] = b.Key, ["Sequence"] = Int(b.First(), "BrandID") }))
            });
        }

        [Api]
        private JObject GetRecommedProducts(JObject r)
        {
            JObject product = Product(Int(r, "ProductID"));
            if (product == null)
                return Fail("产品不存在");
            return ProductPage(store.Products.Where(p => p != product && Int(p, "CategoryID") == Int(product, "CategoryID")), r, 6);
        }

        [Api]
        private JObject GetProductParent(JObject r)
        {
            JObject product = Product(Int(r, "ProductID"));
            if (product == null)
                return Fail("产品不存在");
            return Ok(new JObject { ["ParentProductID"] = product["ParentID"] ?? product["ID"] });
        }

        private JObject ProductsByID(JObject r)
        {
            List<JObject> products = (r["ProductIDs"] as JArray ?? new JArray()).Values<string>()
                .Select(id => { int value; return int.TryParse(id, out value) ? Product(value) : null; }).Where(p => p != null).ToList();
            return ProductPage(products, new JObject { ["CustomerID"] = r["CustomerID"], ["PageSize"] = Math.Max(1, products.Count) }, 1);
        }

        [Api]
        private JObject GetProductDetails(JObject r)
        {
            return ProductsByID(r);
        }

        [Api]
        private JObject GetProductModels(JObject r)
        {
            return ProductsByID(r);
        }

        [Api]
        private JObject GetProductPrices(JObject r)
        {
            return ProductsByID(r);
        }

        [Api]
        private JObject GetProductSalePriceDetails(JObject r)
        {
            JArray result = new JArray();
            foreach (int priceID in (r["ProductPriceIDs"] as JArray ?? new JArray()).Values<int>())
            {
                JObject product = store.Products.FirstOrDefault(p => p["Prices"].Any(price => (int)price["ID"] == priceID));
                if (product == null)
                    continue;
                JToken price = product["Prices"].First(each => (int)each["ID"] == priceID);
                result.Add(new JObject
                {
                    ["ProductName"] = product["Name"],
                    ["Unit"] = product["Unit"],
                    ["MaterialDescription"] = product["MeterialDescription"],
                    ["PriceID"] = priceID,
                    ["ProductID"] = product["ID"],
                    ["FinallyPrice"] = price["FinallyPrice"],
                    ["StockCount"] = price["StockCount"],
                    ["CanSellStockCount"] = (int)price["StockCount"] > 0,
                    ["CanSellTootip"] = (int)price["StockCount"] > 0 ? string.Empty : "库存不足",
                    ["CanModifyPrice"] = true
                });
            }
            return Ok(result);
        }

        /// <summary>
        /// The record is the product waiting for its model check; 1 = passed, 2 = failed.
        /// </summary>
        private JObject ModelQCTest(JObject r, int status)
        {
            JObject product = Product(Int(r, "RecordID"));
            if (product == null || Int(product, "ModelQCStatus") != 0)
                return Fail("该产品不在待质检列表中");
            product["ModelQCStatus"] = status;
            product["ModelQCReason"] = Str(r, "Reason");
            return Ok();
        }

        [Api]
        private JObject ProductModelQCTestSuccess(JObject r)
        {
            return ModelQCTest(r, 1);
        }

        [Api]
        private JObject ProductModelQCTestFailed(JObject r)
        {
            return ModelQCTest(r, 2);
        }

        [Api]
        private JObject GetMaterialCategories(JObject r)
        {
            return Ok(store.Materials["Categories"].DeepClone());
        }

        /// <summary>
        /// Type 6 lists the customer's favourite materials, type 7 the ones used; SearchChar matches a name or an ID.
        /// </summary>
        [Api]
        private JObject GetMaterials(JObject r)
        {
            int customerID = Int(r, "CustomerID");
            IEnumerable<JToken> found = store.Materials["Materials"];
            if (Int(r, "CategoryID") > 0)
                found = found.Where(m => Int(m, "CategoryID") == Int(r, "CategoryID"));
            string search = Str(r, "SearchChar");
            if (search.Length > 0)
                found = found.Where(m => Str(m, "Name").Contains(search) || Str(m, "ID") == search);
            int type = Int(r, "Type");
            if (type == 6 || type == 7)
                found = found.Where(m => IsFavorite(customerID, type, m["ID"]));
            JObject page = Paged(found.Select(m =>
            {
                JObject copy = (JObject)m.DeepClone();
                copy["IsCustomerFavorite"] = IsFavorite(customerID, 6, m["ID"]);
                return copy;
            }), r, "Materials", 16);
            return Ok(page);
        }

        [Api]
        private JObject AddFavorite(JObject r)
        {
            if (Account(r) == null)
                return NotSignedIn();
            if (!IsFavorite(Int(r, "CustomerID"), Int(r, "Type"), Str(r, "ObjectID")))
                store.Favorites.Add(new JObject { ["CustomerID"] = Int(r, "CustomerID"), ["Type"] = Int(r, "Type"), ["ObjectID"] = Str(r, "ObjectID"), ["CreatedOn"] = ServerStore.Now() });
            return Ok();
        }

        [Api]
        private JObject DelFavorite(JObject r)
        {
            int customerID = Int(r, "customerID");
            int type = Int(r, "objectType");
            string objectID = Str(r, "objectID");
            int removed = store.Favorites.RemoveAll(f => (int)f["CustomerID"] == customerID && (int)f["Type"] == type && (string)f["ObjectID"] == objectID);
            int count = store.Favorites.Count(f => (int)f["Type"] == type && (string)f["ObjectID"] == objectID);
            JObject reply = Ok();
            reply["resultInfo"] = new JArray(new JObject { ["ID"] = Int(r, "objectID"), ["count"] = count, ["Type"] = type, ["TypeName"] = type == productFavorite ? "产品" : "材质" });
            reply["ActionResult"] = new JObject { ["Result"] = removed > 0 ? "Success" : "Fail", ["Message"] = removed > 0 ? string.Empty : "未收藏" };
            return reply;
        }

        [Api]
        private JObject AddSolutionFavorite(JObject r)
        {
            JObject solution = store.Solutions.FirstOrDefault(s => Str(s, "SolutionGUID") == Str(r, "SolutionGUID"));
            if (Account(r) == null)
                return NotSignedIn();
            if (solution == null)
                return Fail("方案不存在");
            if (!IsFavorite(Int(r, "CustomerID"), solutionFavorite, Str(r, "SolutionGUID")))
                store.Favorites.Add(new JObject { ["CustomerID"] = Int(r, "CustomerID"), ["Type"] = solutionFavorite, ["ObjectID"] = Str(r, "SolutionGUID"), ["CreatedOn"] = ServerStore.Now() });
            return Ok();
        }

        [Api]
        private JObject RemoveSolutionFavorite(JObject r)
        {
            int removed = store.Favorites.RemoveAll(f => (int)f["CustomerID"] == Int(r, "CustomerID") && (int)f["Type"] == solutionFavorite && (string)f["ObjectID"] == Str(r, "SolutionGUID"));
            return removed > 0 ? Ok() : Fail("未收藏该方案");
        }

        /// <summary>
        /// Keeps a furniture group (its groups and products); the relation GUID names the favourite.
        /// </summary>
        [Api]
        private JObject AddFavoriteGroups(JObject r)
        {
            if (Account(r) == null)
                return NotSignedIn();
            JArray groups = r["groupList"] as JArray ?? new JArray();
            if (groups.Count == 0)
                return Fail("组合数据为空");
            JToken top = groups.OrderBy(g => Int(g, "Level")).First();
            string relation = Guid.NewGuid().ToString();
            store.FavoriteGroups.Add(new JObject
            {
                ["ID"] = store.NewID(),
                ["GUID"] = relation,
                ["GroupGUID"] = top["GUID"],
                ["CustomerID"] = Int(r, "CustomerID"),
                ["GroupName"] = "组合" + store.FavoriteGroups.Count(g => (int)g["CustomerID"] == Int(r, "CustomerID")),
                ["ImageURL"] = store.TextureUrl("product"),
                ["Groups"] = groups.DeepClone(),
                ["Products"] = (r["groupProList"] ?? new JArray()).DeepClone()
            });
            JObject reply = Ok();
            reply["ActionResult"] = new JObject { ["Result"] = "Success", ["Message"] = string.Empty };
            reply["GroupRelation"] = new JObject { ["GUID"] = relation, ["GroupGUID"] = top["GUID"], ["RelationGUID"] = relation, ["RelationImageUrl"] = store.TextureUrl("product") };
            return reply;
        }

        [Api]
        private JObject RemoveFavoriteGroup(JObject r)
        {
            string guid = Str(r, "GUID");
            int removed = store.FavoriteGroups.RemoveAll(g => (int)g["CustomerID"] == Int(r, "CustomerID") && (Str(g, "GUID") == guid || Str(g, "GroupGUID") == guid));
            JObject reply = removed > 0 ? Ok() : Fail("收藏不存在");
            reply["ActionResult"] = new JObject { ["Result"] = removed > 0 ? "Success" : "Fail", ["Message"] = removed > 0 ? string.Empty : "收藏不存在" };
            return reply;
        }

        [Api]
        private JObject GetFavoriteGroups(JObject r)
        {
            var groups = store.FavoriteGroups.Where(g => (int)g["CustomerID"] == Int(r, "CustomerID")).Reverse().Select(g => new JObject
            {
                ["ID"] = g["ID"],
                ["GUID"] = g["GUID"],
                ["ImageURL"] = g["ImageURL"],
                ["LoginCustomID"] = g["CustomerID"],
                ["isDownloaded"] = 0,
                ["allProIsDownloaded"] = 0,
                ["GroupName"] = g["GroupName"]
            });
            JObject reply = Ok();
            reply["FavoriteGroupRelation"] = Paged(groups, r, "Items", 10)["Items"];
            reply["ActionResult"] = new JObject { ["Result"] = "Success", ["Message"] = string.Empty };
            return reply;
        }

        [Api]
        private JObject SendLogToServer(JObject r)
        {
            store.Logs.Add(r);
            return Ok(true);
        }

        [Api]
        private JObject ExecutionLogEnd(JObject r)
        {
            store.Logs.Add(r);
            return Ok();
        }
    }
}
