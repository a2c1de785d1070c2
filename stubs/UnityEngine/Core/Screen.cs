// Stand-in for Unity's Screen (engine not available here): a size and density the host sets.
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
        public static float dpi { get; set; } = 160f;

        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }
}
