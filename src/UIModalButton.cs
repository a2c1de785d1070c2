/*
 * Forwards a click to the modal's onNo or onYes according to the button type; other types do
 * nothing.
 */
using UnityEngine;

public class UIModalButton : MonoBehaviour
{
    public UIModalButtonType type;
    public UIModal modal;

    void OnClick()
    {
        switch (type) {
        case UIModalButtonType.no:
          modal.onNo ();
          break;
        case UIModalButtonType.yes:
          modal.onYes ();
          break;
        default:
          break;
        }
    }
}
