// Stand-in for Unity's Mesh and MeshFilter (engine not available here): vertex, triangle, normal and uv arrays with sub-meshes and bounds.
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[][] m_SubMeshes = { new int[0] };

        public Bounds bounds { get; private set; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }

        // All sub-meshes' triangles together, as Unity answers; setting it leaves one sub-mesh.
        public int[] triangles
        {
            get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(m_SubMeshes, t => t)); }
            // Unity recalculates bounds when triangles are assigned; here bounds change only in
            // RecalculateBounds and Clear.
            set { m_SubMeshes = new[] { (int[])value.Clone() }; }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Length; }
            set { System.Array.Resize(ref m_SubMeshes, value); for (int i = 0; i < value; i++) if (m_SubMeshes[i] == null) m_SubMeshes[i] = new int[0]; }
        }
        public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh) { m_SubMeshes[submesh] = (int[])triangles.Clone(); }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0];
            m_SubMeshes = new[] { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
