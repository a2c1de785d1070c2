/*
 * Tags scene components with an ID and keeps a static registry of every live UIHandler, added in
 * Awake and removed in OnDestroy. Other code can then visit all handlers, or those with one ID,
 * without searching the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHandler : MonoBehaviour
{
    public enum ID
    {
        None,
        RedStick,
        BlueStick,
        score,
        pause,
        shop,
        shopBack,
        shopMoreCoin,
        gold
    }
    public ID id;
    public Component obj;

    /// <summary>
    /// Static, so the registry outlives scene loads and holds handlers in Awake order.
    /// </summary>
    static List<UIHandler> ids = new List<UIHandler>();
    public static void each(Action<UIHandler, ID> callback)
    {
        for(int i = 0; i < ids.Count; i++)
        {
            UIHandler current = ids[i];
            callback(current, current.id);
        }
    }

    public static void eachWithId(ID id, Action<UIHandler, ID> callback)
    {
        for(int i = 0; i < ids.Count; i++)
        {
            UIHandler current = ids[i];
            if(current.id == id)
            {
                callback(current, current.id);
            }
        }
    }


    void Awake()
    {
        ids.Add(this);
    }

    void OnDestroy()
    {
        ids.Remove(this);
       
    }
}
