/*
 * Lets the player skip a mission for amount coins. setMissionPos stores the item and, for a
 * completed mission, hides the skip button and widens the label. A click opens a confirmation
 * modal. Confirming spends the coins, or, when the player is short, offers a coin pack and retries
 * after a successful purchase. A successful spend force-completes the mission and refreshes the
 * row.
 */
using UnityEngine;

public class UIForceUnlockMission : MonoBehaviour {
    public MissionRoot.ItemBase item;
    public MissionUI missionUi;
    public GameObject button;

    public UILabelStreach mainLabel;

    public int amount = 200;

    public void setMissionPos(MissionRoot.ItemBase i)
    {
        item = i;
        if(i.isCompleted())
        {
            button.SetActive(false);
            mainLabel.realitveOffsetX = 0.85f;
        }
    }
   
    void OnClick()
    {
        Localization localization = Localization.instance;
        string message = localization.Get("skipMission").Replace(":coins",UtilUI.amountFormat(amount));
        string ok = localization.Get("skip");
        string cancel = localization.Get("cancel");
        UIModal.Open(message, ok, cancel, forceComplete, null);
    }

    void forceComplete()
    {
        if(!tryToUnlock())
        {
            UIGlobalStatic.askForCoins(amount, (bool validate, AkInApp.Product p) =>{
                if(validate)
                    AkInApp.shared().unlock(p.unityId, (bool succed) =>{
                        if(succed)
                        {
                            Debug.Log("unlock succed ");
                            tryToUnlock();
                        }
                    });
            });
        }
    }

    bool tryToUnlock()
    {
        if(Money.Shared().spend(amount))
        {
            item.forceComplete();
            // Re-running setMissionPos hides the button if the item now reports completed.
            setMissionPos(item);
            return true;
        }
        return false;
    }
}
