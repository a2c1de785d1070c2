/*
 * Fills one leaderboard row with the rank followed by a dot, the username and the score. It then
 * replaces the row's texture with the user's Facebook profile image when a non-null one arrives.
 * strechWithWidget points the row's stretch component at a container widget.
 */
using UnityEngine;
using Prime31;

public class UILeaderboardLine : MonoBehaviour
{
    public enum positionType
    {
        match,
        sibling
    }
    public UILabel lblPosition;
    public UILabel lblUsername;
    public UILabel lblScore;
    public UIWidget line;
    public UITexture texture;
    public UIDragObject drag;
    public UIStretch stretchLine;

    public void setUi (int position, AkUser s)
    {
        // Rank 3 shows as "3.".
        lblPosition.text = UtilUI.amountFormat (position) + ".";
        lblUsername.text = s.username;
        lblScore.text = UtilUI.amountFormat (s.score);

        Facebook.instance.fetchProfileImageForUserId (s.userId.ToString (), delegate(Texture2D remoteTexture) {

            if (remoteTexture != null) {
                texture.mainTexture = remoteTexture;
            }
        });
    }

    public void strechWithWidget (UIWidget w)
    {
        this.stretchLine.widgetContainer = w;
    }
}
