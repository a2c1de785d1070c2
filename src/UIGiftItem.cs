/*
 * One row of the gift panel: it stores the request, user and type it was built from, and fills its
 * labels and picture. Rows with no user, or with type none, hide themselves. Text keys combine the
 * type name with "_send" for friend rows or "_recive" for received requests, for example
 * giftWrenche_recive_title, with :user replaced by the username. The profile picture loads
 * asynchronously and is applied only when a texture arrives.
 */
using UnityEngine;

public class UIGiftItem : MonoBehaviour {
    public UIDragObject dragObject;
    public UILabel title;
    public UILabel description;
    public UITexture texture;
    public UIStretch backgroundStreach;
    public UISlicedSprite bgSprite;

    AkUser user;

    AkRequest request;
    AkRequestType pType;
    public AkUser getUser()
    {
        return user;
    }

    public AkRequest getRequest()
    {
        return request;
    }

    public AkRequestType getType()
    {
        return pType;
    }

    public void setData(AkRequest r, AkUser u, AkRequestType type, Color color)
    {
        request = r;
        user = u;
        pType = type;
        if(user == null || type == AkRequestType.none)
        {
            gameObject.SetActive(false);
            return;
        }
        bgSprite.color = color;
        Localization loc = Localization.instance;
        string str = System.Enum.GetName(typeof(AkRequestType), type) + (r == null ? "_send" : "_recive");
        title.text = loc.Get(str + "_title").Replace(":user", u.username);
        description.text = loc.Get(str + "_description").Replace(":user", u.username);
        AkLeaderboardFB.fetchProfilPicture(u.userId.ToString(),(Texture2D t)=>{
            if(t != null)
            {
                texture.mainTexture = t;
            }
        });
    }
}
