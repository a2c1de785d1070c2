/*
 * Shows the one shield object that matches the level of the relicMaxLife weapon box, refreshing at
 * Start and on every DataRefresh change event. Each update hides all shields, then activates
 * shields[level]. A negative level leaves every shield hidden, and a missing box leaves them as
 * they were. For example, level 2 shows the third entry, so the array needs more entries than the
 * highest level.
 */
using UnityEngine;

public class TowerShield : MonoBehaviour
{
    public Animation anim;

    public GameObject[] shields;

    private void Awake()
    {
        DataRefresh.shared().change += new DataRefresh.onDataChange(this.updateShield);
    }

    private void OnDestroy()
    {
        DataRefresh.shared().change -= new DataRefresh.onDataChange(this.updateShield);
    }

    private void Start()
    {
        this.updateShield();
    }

    private void updateShield()
    {
        CFWeaponBox weaponBoxByType = LevelProgression.Shared().getWeaponBoxByType(WeaponType.relicMaxLife);
        if (weaponBoxByType != null)
        {
            int level = weaponBoxByType.getLevel(false);
            this.resetAll();
            if (level < 0)
            {
                return;
            }
            this.shields[level].SetActive(true);
        }
    }

    private void resetAll()
    {
        for (int i = 0; i < this.shields.Length; i++)
        {
            if (this.shields[i].activeSelf)
            {
                this.shields[i].SetActive(false);
            }
        }
    }
}
