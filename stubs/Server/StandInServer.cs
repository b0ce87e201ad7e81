// Stand-in for the product's web server, the one the client's PCController and UnityToService talk
// to. POST api/{CallName} answers a call in the shape of the client's response DTO (a refusal that the
// server answers with an error status, a wrong verification code, with status 400); GET files/...
// serves the models (AES-encrypted bundles), textures, uploads and saved solution JSON; pay/... is
// the membership payment status (never paid); pano/... and tour/... are the pages of shared links.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HouseLayoutServer
{
    public class StandInServer
    {
        private readonly string dataFolder;
        private HttpListener listener;
        private ServerApi api;

        public ServerStore Store { get; private set; }
        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>
        /// dataFolder holds the seed data; by default the data folder beside Server.exe (where it was
        /// built, not a shadow copy).
        /// </summary>
        public StandInServer(string dataFolder = null)
        {
            string exe = new Uri(typeof(StandInServer).Assembly.CodeBase).LocalPath;
            this.dataFolder = dataFolder ?? Path.Combine(Path.GetDirectoryName(exe), "data");
        }

        /// <summary>
        /// Listens on 127.0.0.1:port with fresh state from the seed data; port 0 takes a free port.
        /// </summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            Store = new ServerStore(dataFolder, Url);
            api = new ServerApi(Store);
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Start();
            HttpListener current = listener;
            Thread thread = new Thread(() => Listen(current));
            thread.IsBackground = true;
            thread.Name = "Server stand-in";
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null)
                return;
            listener.Close();
            listener = null;
        }

        private void Listen(HttpListener current)
        {
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            int status = 200;
            string type = "application/json; charset=utf-8";
            byte[] body;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
                if (path.StartsWith("api/") && context.Request.HttpMethod == "POST")
                {
                    string request;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        request = reader.ReadToEnd();
                    JObject reply;
                    lock (Store)
                        reply = api.Call(path.Substring(4), request);
                    if (reply == null)
                        status = 404;
                    else if (reply is Refusal)
                        status = 400;
                    body = Encoding.UTF8.GetBytes(reply == null ? "no such call: " + path : reply.ToString(Formatting.None));
                }
                else if (path.StartsWith("pay/"))
                {
                    lock (Store)
                        body = Encoding.UTF8.GetBytes(api.PaymentStatus(path).ToString(Formatting.None));
                }
                else
                {
                    lock (Store)
                        body = Store.GetFile(path);
                    type = ServerStore.ContentType(path);
                    if (body == null)
                    {
                        status = 404;
                        body = Encoding.UTF8.GetBytes("not found: " + path);
                    }
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(e.ToString());
            }
            try
            {
                response.StatusCode = status;
                response.ContentType = status == 200 || status == 400 ? type : "text/plain; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
            }
        }
    }
}
