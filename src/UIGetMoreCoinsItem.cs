/*
 * Inspector pairing of a store product id with its row object.
 */
using UnityEngine;

[System.Serializable]
public class UIGetMoreCoinsItem
{
    public string unityId;
    public GameObject gameObject;
}
