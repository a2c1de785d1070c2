/*
 * Shows the current weapon's remaining ammunition as a fill fraction on the slider and follows
 * weapon switches raised by DataRefresh. The object switches itself on when the new weapon has a
 * box. Update switches it off when there is no box, and otherwise sets amount divided by maximum
 * each frame.
 */
using UnityEngine;

public class AmmunitionLeft : MonoBehaviour
{
    public AkUIProgressStreach slider;

    private WeaponGroup weaponGroup;

    private void Start()
    {
        DataRefresh.shared().weaponSwitch += new DataRefresh.onWeaponSwitch(this.weaponSwitch);
    }

    private void OnDestroy()
    {
        DataRefresh.shared().weaponSwitch -= new DataRefresh.onWeaponSwitch(this.weaponSwitch);
    }

    /// <summary>
    /// Only activates the object; deactivation happens in Update, which runs only while the object
    /// is active.
    /// </summary>
    private void weaponSwitch(WeaponGroup wg)
    {
        this.weaponGroup = wg;
        if (wg != null && wg.getWeaponBox() != null)
        {
            base.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        WeaponBox weaponBox = null;
        if (this.weaponGroup != null)
        {
            weaponBox = this.weaponGroup.getWeaponBox();
        }
        if (weaponBox != null)
        {
            WeaponType type = weaponBox.type;
            if (type != WeaponType.laser)
            {
                this.slider.value = (float)weaponBox.amount / (float)weaponBox.getMaxAmount();
            }
            else
            {
                // For lasers, the amount held in the laser's buffer is subtracted before dividing
                // by the box maximum; getWeapon must then return a WeaponsLaser.
                this.slider.value = (weaponBox.amount - (this.weaponGroup.getWeapon() as WeaponsLaser).getAmountBuffeur()) / weaponBox.getMaxAmount();
            }
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }
}
