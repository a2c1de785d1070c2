/*
 * Supplies world-space spawn positions, either near fixed spot transforms or at random points on a
 * mesh's triangles, and tests whether a point is visible to a camera. Awake copies the mesh's
 * vertex and triangle arrays once and registers the instance for shared(), so later mesh edits are
 * not seen. getRandomPoint keeps sampling until a point falls within radius of a target.
 * isInCamView moves the reused volume box to the point before testing it against the camera
 * frustum.
 */
using System;
using UnityEngine;

public class SpwanSurface : MonoBehaviour
{
    private static SpwanSurface instance;

    public Mesh mesh;

    public Camera cam;

    public Bounds volume;

    public Transform[] popingSports;

    private Transform _tr;

    private Vector3[] vertices;

    private int[] triangles;

    private int trianglesCount;

    public Transform tr
    {
        get
        {
            if (this._tr == null)
            {
                this._tr = base.transform;
            }
            return this._tr;
        }
    }

    private void Awake()
    {
        this.vertices = this.mesh.vertices;
        this.triangles = this.mesh.triangles;
        this.trianglesCount = this.triangles.Length / 3;
        SpwanSurface.instance = this;
    }

    public static SpwanSurface shared()
    {
        return SpwanSurface.instance;
    }

    public int[] getRandonSpoteList()
    {
        return Helper.shuffleSeq(0, this.popingSports.Length);
    }

    public Vector3 getSpote(int spotId, float radius)
    {
        // Offsets x and z independently by up to radius, giving a square area, and keeps the
        // spot's height.
        Vector3 position = this.popingSports[spotId].position;
        float num = UnityEngine.Random.Range(-radius, radius);
        float num2 = UnityEngine.Random.Range(-radius, radius);
        return new Vector3(position.x + num, position.y, position.z + num2);
    }

    public Vector3 getRandomPoint()
    {
        // Targets the world origin with radius 2.
        return this.getRandomPoint(Vector3.zero, 2f);
    }

    public Vector3 getRandomPoint(Vector3 projDir, float radius)
    {
        // Squared distances avoid a square root; radius 2 accepts squared distances up to 4. The
        // loop only ends once a sample lands within radius, so part of the mesh must lie that
        // close to projDir.
        float num = radius * radius;
        Vector3 lhs = Vector3.zero;
        Vector3 result = Vector3.zero;
        do
        {
            result = this.internalGetRandomPoint();
            lhs = projDir - result;
        }
        while (lhs.sqrMagnitude > num);
        return result;
    }

    private Vector3 internalGetRandomPoint()
    {
        // Every triangle is equally likely regardless of its area; its vertices go to world space
        // with the object's current transform.
        int index = UnityEngine.Random.Range(0, this.trianglesCount);
        Matrix4x4 localToWorldMatrix = this.tr.localToWorldMatrix;
        Vector3 vector = localToWorldMatrix.MultiplyPoint3x4(this.vertices[this.triangles[index * 3]]);
        Vector3 vector2 = localToWorldMatrix.MultiplyPoint3x4(this.vertices[this.triangles[index * 3 + 1]]);
        Vector3 vector3 = localToWorldMatrix.MultiplyPoint3x4(this.vertices[this.triangles[index * 3 + 2]]);
        float num = UnityEngine.Random.Range(0f, 1f);
        float num2 = UnityEngine.Random.Range(0f, 1f);
        // Folding pairs whose sum is at least 1 keeps the point inside the triangle; for example,
        // 0.7 and 0.6 become 0.3 and 0.4.
        if (num + num2 >= 1f)
        {
            num = 1f - num;
            num2 = 1f - num2;
        }
        return vector + num * (vector2 - vector) + num2 * (vector3 - vector);
    }

    public bool isInCamView(Vector3 point)
    {
        // The box keeps its Inspector size, and only its center is overwritten on each call.
        this.volume.center = point;
        return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(this.cam), this.volume);
    }
}
