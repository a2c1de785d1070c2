/*
 * Spawns itemsPrefab at savePosition on each enable and links the first UIViewport found in it to
 * this object's two anchor transforms. The spawned instance is destroyed on disable.
 */
using UnityEngine;

public class UIDragCameraLinker : MonoBehaviour {
    public GameObject itemsPrefab;

    public Transform anchTopLeft;
    public Transform anchBottomRight;

    public Vector3 savePosition;

    GameObject instance;

    void OnEnable()
    {
        instance = Instantiate(itemsPrefab, savePosition, Quaternion.identity) as GameObject;

        UIViewport uiViewport = instance.GetComponentInChildren<UIViewport>();
        uiViewport.topLeft = anchTopLeft;
        uiViewport.bottomRight = anchBottomRight;

    }

    void OnDisable()
    {
        Destroy(instance);
    }
}
