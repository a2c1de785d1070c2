/*
 * Prepares a bonus object for the shop UI by hiding its halo and enabling its real-time clip
 * player.
 */
using UnityEngine;

public class ChangeBonusForShopView : MonoBehaviour
{
    public GameObject halo;

    public PlayClipRealTime clip;

    public void forUI()
    {
        this.halo.SetActive(false);
        this.clip.enabled = true;
    }
}
