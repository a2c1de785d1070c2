// Stand-in for Unity's QualitySettings, Gizmos, GUI and TextAsset (engine not available here): keep what is set; draw nothing.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static void SetQualityLevel(int index) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        public static string TextField(Rect position, string text, int maxLength) { return text; }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }
}
