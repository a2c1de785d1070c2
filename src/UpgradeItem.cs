/*
 * Upgrades a shop item by one level on click. tryToUpgrade pays the next level's price from
 * ItemUI.numbers. If there are not enough coins, the player is asked to buy coins. After a
 * validated and successful unlock, the upgrade is tried once more.
 */
using UnityEngine;

public class UpgradeItem : MonoBehaviour
{
    #region vars
    public ItemUI item;
    #endregion

    void OnClick ()
    {
        if (!tryToUpgrade ()) {
            int rewardCoins = ItemUI.numbers [item.level + 1];
            UIGlobalStatic.askForCoins (rewardCoins, delegate(bool validate, AkInApp.Product p) {
              if (validate)
              {
                AkInApp.shared().unlock(p.unityId, delegate (bool succed) {
                    if (succed) {
                        tryToUpgrade();
                    }
                });
              }
            });
        }
    }

    void OnPress ()
    {

    }

    private bool tryToUpgrade ()
    {      
        // Price of the next level: at level 2 this reads ItemUI.numbers[3].
        int amount = ItemUI.numbers [item.level + 1];
        if (Money.Shared ().spend (amount)) {
            
            item.level++;
            PlayerLevel.setWeapon (item.type, item.level);
            item.refresh ();
            
            // After paying, missions are updated. Spend missions count the amount, and level
            // missions compare level + 1; the weapon variant applies only to this item's type.
            MissionRoot.Shared ().eachItem (delegate(MissionRoot.ItemBase obj) {
              if (obj.param.type == MissionItem.spendCoinsInShop) {
                ((MissionRoot.ItemIterator)obj).inc (amount);
              }

              if (obj.param.type == MissionItem.upgradeLevel) {
                ((MissionRoot.ItemCompareUp)obj).compare (item.level + 1);
              }

              if (obj.param.type == MissionItem.upgradeLevelTypeWeapon)
              {
                if (obj.param.weaponType == item.type)
                  {
                    ((MissionRoot.ItemCompareUp)obj).compare (item.level + 1);
                  }
              }
          });
         
            DataRefresh.shared ().update ();
            return true;
        }
        return false;
    }
}
