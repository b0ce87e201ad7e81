// Stand-in for StandaloneFileBrowser. No dialog runs here: each dialog takes the next path that the driver
// queued with QueuePath (a start option or a test), or is cancelled when none is queued, and calls back at once
// as the closed dialog would.
using System;
using System.Collections.Generic;
using System.IO;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        static readonly Queue<string> queued = new Queue<string>();

        static StandaloneFileBrowser()
        {
            UnityEngine.StandIn.Player.Resetting += () =>
            {
                lock (queued) queued.Clear();
            };
        }

        /// <summary>
        /// The driver's answer to the next dialog; null or "" answers it as cancelled.
        /// </summary>
        public static void QueuePath(string path)
        {
            lock (queued) queued.Enqueue(path);
        }

        static string NextPath()
        {
            lock (queued) return queued.Count > 0 ? queued.Dequeue() : null;
        }

        /// <summary>
        /// Calls cb with the chosen file (an empty array when cancelled).
        /// </summary>
        public static void OpenFilePanelAsync(string title, string directory, ExtensionFilter[] extensions, bool multiselect, Action<string[]> cb)
        {
            string path = NextPath();
            string[] paths = string.IsNullOrEmpty(path) ? new string[0] : new[] { Rooted(path, directory) };
            if (cb != null) cb(paths);
        }

        /// <summary>
        /// Calls cb with the path to save to ("" when cancelled). A path without an extension gets the first
        /// filter's, as the dialog adds it.
        /// </summary>
        public static void SaveFilePanelAsync(string title, string directory, string defaultName, ExtensionFilter[] extensions, Action<string> cb)
        {
            string path = NextPath();
            if (string.IsNullOrEmpty(path))
            {
                path = "";
            }
            else
            {
                path = Rooted(path, directory);
                if (string.IsNullOrEmpty(Path.GetExtension(path)) && extensions != null && extensions.Length > 0
                    && extensions[0].Extensions != null && extensions[0].Extensions.Length > 0 && extensions[0].Extensions[0] != "*")
                {
                    path += "." + extensions[0].Extensions[0];
                }
            }
            if (cb != null) cb(path);
        }

        static string Rooted(string path, string directory)
        {
            if (Path.IsPathRooted(path) || string.IsNullOrEmpty(directory)) return path;
            return Path.Combine(directory, path);
        }
    }
}
