/*
 * Binds a slider to sfx or music volume. Awake loads the stored value, keyed by the enum name,
 * with a default of 1. Each slider change saves the value, applies it to the matching sound box
 * and remembers it, so OnPress can play a sample at that level.
 */
using System;
using UnityEngine;

public class UIAudioController : IgnoreTimeScale
{
    public enum Type
    {
        sfx,
        music
    }

    public Type audioType;

    float lastVolume;

    void Awake()
    {
        GetComponent<AkUIProgressStreach>().value = KeyValueStorage.shared().getFloat(Enum.GetName(typeof(Type), audioType), 1f);
    }

	public void OnSliderChange(float v) {
        KeyValueStorage.shared().setFloat(Enum.GetName(typeof(Type), audioType), v);
        lastVolume = v;

        switch (audioType)
        {
            case Type.music:
                SoundtrackBox.shared().volume = v;
                break;
            case Type.sfx:
                SoundFxBox.Shared().volume = v;
                break;
        }
	}

    public void OnPress() {
        SoundFxBox.Shared().playChangeVolumeFx(lastVolume);
    }
}
