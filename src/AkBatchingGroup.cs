/*
 * Builds a standalone mesh from one submesh of this object's mesh, picked by groupIndex, and
 * exposes the material and main texture at that same index of the renderer's shared materials.
 * getMesh copies only the vertex range that the submesh's triangles reference, and it renumbers
 * their indices to start at zero.
 */
using UnityEngine;
using System.Linq;

public class AkBatchingGroup : MonoBehaviour
{
    public int groupIndex;
    public string groupName = "default";
    protected Mesh mesh;

    public Material groupMaterial {
        get {
            return GetComponent<MeshRenderer>().sharedMaterials[groupIndex];
        }
    }

    public Mesh getMesh()
    {
        Mesh rawMesh = GetComponent<MeshFilter>().sharedMesh;
        int[] indexTriangles = rawMesh.GetTriangles(groupIndex);
        Vector3[] srcVertices = rawMesh.vertices;
        Vector2[] srcUV = rawMesh.uv;
        Vector3[] srcNormal = rawMesh.normals;

        // The copied span runs from the lowest to the highest referenced index. For example,
        // indices 10 to 14 give a length of 5, and index 12 lands in slot 2. Slots in the span
        // that no triangle uses keep default values. An empty triangle list makes Min throw.
        int vertexMin = indexTriangles.Min();
        int vertexMax = indexTriangles.Max();
        int vecLenght = (vertexMax - vertexMin) + 1;
        Vector3[] vertices = new Vector3[vecLenght];
        Vector2[] uv = new Vector2[vecLenght];
        Vector3[] normals = new Vector3[vecLenght];

        int[] triangles = new int[indexTriangles.Length];
        for (int i = 0, l = indexTriangles.Length; i < l; i++) {
            int indexVertex = indexTriangles[i];
            vertices[indexVertex - vertexMin] = srcVertices[indexVertex];
            uv[indexVertex - vertexMin] = srcUV[indexVertex];
            normals[indexVertex - vertexMin] = srcNormal[indexVertex];
            triangles[i] = indexVertex - vertexMin;
        }
            
        Mesh currentMesh = new Mesh();
        currentMesh.Clear();
        currentMesh.vertices = vertices;
        currentMesh.uv = uv;
        currentMesh.normals = normals;
        currentMesh.triangles = triangles;
        currentMesh.RecalculateBounds();

        return currentMesh;
    }

    public Texture2D getTexture()
    {
        return GetComponent<MeshRenderer>().sharedMaterials[groupIndex].mainTexture as Texture2D;
    }
}
