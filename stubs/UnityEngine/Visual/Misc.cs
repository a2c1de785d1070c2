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
        // What the game last drew in a text field, for the host to read.
        public static Rect textFieldPosition { get; private set; }
        public static string textFieldText { get; private set; }

        public static string TextField(Rect position, string text, int maxLength)
        {
            textFieldPosition = position;
            textFieldText = text;
            return text;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }
}
