/*
 * Shows a user's name when a label is set. It then loads that user's profile picture by id,
 * keeping the current image when no texture arrives.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIAvatar : MonoBehaviour
{
    public UITexture avatarImage;

    public UILabel name;
	public void setAvatar(AkUser s) {

        if (name != null)
        {
            name.text = s.username;
        }

        AkLeaderboardFB.fetchProfilPicture(s.userId.ToString(), (texture) =>
        {
            if (texture != null)
            {
                avatarImage.mainTexture = texture;
            }
        });
    }
}
