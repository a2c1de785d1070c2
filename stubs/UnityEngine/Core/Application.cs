// Stand-in for Unity's Application (engine not available here): levels built by host-registered builders, platform and reachability set by the host.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public sealed class Application
    {
        public static int loadedLevel { get; internal set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
        public static bool quitRequested { get; internal set; }

        public static void Quit() { quitRequested = true; }

        // At the end of the current frame, or at once outside a frame.
        public static void LoadLevel(int index) { Engine.LoadLevel(index); }

        // A blank picture of the screen's size (times superSize), as a valid PNG.
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            int k = Math.Max(1, superSize);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
            File.WriteAllBytes(filename, new Texture2D(Screen.width * k, Screen.height * k, TextureFormat.RGB24, false).EncodeToPNG());
        }
    }
}
