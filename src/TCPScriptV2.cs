using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Reports the end of each scan job to the job's sender over TCP: one JSON line per job. The host
/// and port come from StreamingAssets/settings.json (ScanResultHost, ScanResultPort); the host
/// defaults to the ServerUrl's host.
/// </summary>
public class TCPScriptV2 : MonoBehaviour
{
    public string host;
    public int port;
    /// <summary>
    /// The last send's outcome, for the status line.
    /// </summary>
    public string lastStatus = string.Empty;

    void ReadSettings()
    {
        if (!string.IsNullOrEmpty(host) && port > 0)
        {
            return;
        }
        string path = Path.Combine(Application.streamingAssetsPath, "settings.json");
        JObject settings = File.Exists(path) ? JObject.Parse(File.ReadAllText(path, Encoding.UTF8)) : new JObject();
        host = (string)settings["ScanResultHost"];
        if (string.IsNullOrEmpty(host))
        {
            host = new Uri(UnityToService.ServerUrl).Host;
        }
        port = settings["ScanResultPort"] != null ? (int)settings["ScanResultPort"] : 0;
    }

    /// <summary>
    /// Sends {"IsSuccess":..,"ErrorMessage":..} on a worker thread so the scene does not wait for
    /// the connection; a failed send is logged.
    /// </summary>
    public void _tcpSendMessage(bool isSuccess, string errorMessage)
    {
        ReadSettings();
        if (port <= 0)
        {
            lastStatus = "no ScanResultPort in settings.json";
            Debug.LogError("TCPScriptV2: " + lastStatus);
            return;
        }
        string line = JsonConvert.SerializeObject(new { IsSuccess = isSuccess, ErrorMessage = errorMessage ?? string.Empty }) + "\n";
        string toHost = host;
        int toPort = port;
        Loom.Initialize(); // a failure is logged back on the main thread
        new Thread(() =>
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(toHost, toPort);
                    byte[] data = Encoding.UTF8.GetBytes(line);
                    NetworkStream stream = client.GetStream();
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
                lastStatus = "sent " + line.Trim();
            }
            catch (Exception e)
            {
                lastStatus = "send failed: " + e.Message;
                Loom.QueueOnMainThread(() => Debug.LogError("TCPScriptV2: " + lastStatus));
            }
        }) { IsBackground = true }.Start();
    }
}
