// Stand-in for Unity's Material and Shader (engine not available here): hold what the game sets; nothing is compiled or drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Shader : Object
    {
        public static void WarmupAllShaders() { }
    }
}
