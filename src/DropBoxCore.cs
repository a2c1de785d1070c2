/*
 * Lazily created plain-object singleton that links a drop-box GameObject with its listeners.
 * setGameObject must run before setActive, because setActive uses the stored object. On
 * registration the object is shown only if the scene has a WeaponGroup that reports haveWeapon.
 * setActive notifies evHaveWeapon before toggling the object, and runCallback relays clicks to
 * evClick.
 */
using System;
using UnityEngine;

internal class DropBoxCore
{
    public delegate void delClick();

    public delegate void delHaveWeapon(bool have);

    private static DropBoxCore instance;

    public DropBoxCore.delClick evClick;

    public DropBoxCore.delHaveWeapon evHaveWeapon;

    private GameObject gameObject;

    public static DropBoxCore shared()
    {
        if (DropBoxCore.instance != null)
        {
            return DropBoxCore.instance;
        }
        DropBoxCore.instance = new DropBoxCore();
        return DropBoxCore.instance;
    }

    public void setGameObject(GameObject go)
    {
        this.gameObject = go;
        WeaponGroup weaponGroup = UnityEngine.Object.FindObjectOfType(typeof(WeaponGroup)) as WeaponGroup;
        bool active = weaponGroup != null && weaponGroup.haveWeapon();
        this.gameObject.SetActive(active);
    }

    public void runCallback()
    {
        if (this.evClick != null)
        {
            this.evClick();
        }
    }

    public void setActive(bool b)
    {
        if (this.evHaveWeapon != null)
        {
            this.evHaveWeapon(b);
        }
        this.gameObject.SetActive(b);
    }
}
