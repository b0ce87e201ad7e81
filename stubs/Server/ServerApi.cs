// Routes of the server stand-in: each [Api] method answers POST api/{its name} with a reply in the
// shape of the client's response DTO (IsOperationSuccess, ErrorMessage, Result).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HouseLayoutServer
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ApiAttribute : Attribute
    {
    }

    /// <summary>
    /// A refusal that the server answers with an error status (400), the reply as its body.
    /// </summary>
    public class Refusal : JObject
    {
    }

    public partial class ServerApi
    {
        private readonly ServerStore store;
        private readonly Dictionary<string, MethodInfo> routes;
        private readonly Random random = new Random();

        public ServerApi(ServerStore store)
        {
            this.store = store;
            routes = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(m => m.IsDefined(typeof(ApiAttribute), false)).ToDictionary(m => m.Name);
        }

        /// <summary>
        /// Null when no route has that name.
        /// </summary>
        public JObject Call(string name, string body)
        {
            MethodInfo route;
            if (!routes.TryGetValue(name, out route))
                return null;
            JObject request;
            try
            {
                request = JObject.Parse(body);
            }
            catch (JsonException)
            {
                return Fail("请求数据格式错误");
            }
            try
            {
                return (JObject)route.Invoke(this, new object[] { request });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static JObject Ok(JToken result = null)
        {
            JObject reply = new JObject { ["IsOperationSuccess"] = true, ["ErrorMessage"] = string.Empty };
            if (result != null)
                reply["Result"] = result;
            return reply;
        }

        private static JObject Fail(string message)
        {
            return new JObject { ["IsOperationSuccess"] = false, ["ErrorMessage"] = message };
        }

        /// <summary>
        /// A wrong verification code is refused with an error status.
        /// </summary>
        private static JObject WrongCode()
        {
            return new Refusal { ["IsOperationSuccess"] = false, ["ErrorMessage"] = "未找到验证码" };
        }

        private static int Int(JToken request, string name)
        {
            JToken value = request[name];
            return value == null || value.Type == JTokenType.Null || (string)value == string.Empty ? 0 : (int)value;
        }

        private static string Str(JToken request, string name)
        {
            JToken value = request[name];
            return value == null || value.Type == JTokenType.Null ? string.Empty : (string)value;
        }

        private static bool Bool(JToken request, string name)
        {
            JToken value = request[name];
            return value != null && value.Type == JTokenType.Boolean && (bool)value;
        }

        /// <summary>
        /// One page of the items (PageIndex from 1, PageSize or the default) with the RecordCount.
        /// </summary>
        private static JObject Paged(IEnumerable<JToken> items, JToken request, string listName, int defaultSize)
        {
            List<JToken> list = items.ToList();
            int size = Int(request, "PageSize");
            int index = Math.Max(1, Int(request, "PageIndex"));
            if (size <= 0)
                size = defaultSize;
            return new JObject
            {
                ["RecordCount"] = list.Count,
                [listName] = new JArray(list.Skip((index - 1) * size).Take(size).Select(t => t.DeepClone()))
            };
        }

        /// <summary>
        /// The signed-in account of a request; null when it carries no customer ID.
        /// </summary>
        private JObject Account(JToken request, string field = "CustomerID")
        {
            int id = Int(request, field);
            return id > 0 ? store.Customer(id) : null;
        }

        private static JObject NotSignedIn()
        {
            return Fail("请先登录");
        }

        /// <summary>
        /// Stores the request's uploaded files; the result maps each file name, and each name without
        /// its extension, to the stored file's server path.
        /// </summary>
        private Dictionary<string, string> SaveFiles(JToken request)
        {
            Dictionary<string, string> saved = new Dictionary<string, string>();
            foreach (JToken file in request["Files"] ?? new JArray())
            {
                string name = Str(file, "FileName");
                string path = store.SaveUpload(name, Convert.FromBase64String(Str(file, "Content")));
                saved[name] = path;
                saved[System.IO.Path.GetFileNameWithoutExtension(name)] = path;
            }
            return saved;
        }

        /// <summary>
        /// The link of an uploaded file when the client named one of the files it sent, else the
        /// value itself when it is already a link.
        /// </summary>
        private string Uploaded(Dictionary<string, string> files, string localPath)
        {
            if (string.IsNullOrEmpty(localPath))
                return null;
            string path;
            string name = System.IO.Path.GetFileName(localPath.Replace('\\', '/'));
            if (files.TryGetValue(name, out path))
                return store.FileUrl(path);
            return localPath.StartsWith("http") ? localPath : null;
        }

        /// <summary>
        /// Adds a page that a shared link opens (panorama or tour) and returns its address.
        /// </summary>
        private string AddPage(string path, string title, IEnumerable<string> images)
        {
            string html = "<html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body><h1>" + title + "</h1>"
                + string.Concat(images.Select(i => "<img src=\"" + i + "\" width=\"100%\">")) + "</body></html>";
            store.Files[path] = System.Text.Encoding.UTF8.GetBytes(html);
            return store.FileUrl(path);
        }
    }
}
