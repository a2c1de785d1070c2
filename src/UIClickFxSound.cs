/*
 * Plays the shared button-press menu sound whenever this object receives a click.
 */
using UnityEngine;

public class UIClickFxSound : MonoBehaviour {

    private void OnClick()
    {
        SoundFxBox.Shared().playFxForMenu(SoundFxBox.Shared().buttonPress);
    }
}
