// Stand-in for UnityEngine's Application and NetworkReachability (engine not available here).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static readonly List<string> OpenedUrls = new List<string>();
        public static string loadedLevelName { get; internal set; } = "";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath
        {
            get { string p = Engine.PersistentDataPath; Directory.CreateDirectory(p); return p; }
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(name, op);
            return op;
        }
        public static void Quit()
        {
            // Quitting only raises QuitRequested so that RunUntilQuit stops, where Unity closes
            // the player.
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.SendAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }
        /// <summary>
        /// Only logs the URL and records it in OpenedUrls, where Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            OpenedUrls.Add(url);
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            loadedLevelName = "";
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
