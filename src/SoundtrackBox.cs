using UnityEngine;

// Background music: one looped clip for play (action) and one for the menus (pause).
public class SoundtrackBox : MonoBehaviour
{
    public enum Ambient
    {
        action,
        pause
    }

    public AudioSource source;
    public AudioClip actionClip;
    public AudioClip pauseClip;

    private static SoundtrackBox instance;

    public float volume
    {
        get { return source.volume; }
        set { source.volume = value; }
    }

    void Awake()
    {
        instance = this;
        // The volume saved by UIAudioController ("music") applies from the start.
        volume = KeyValueStorage.shared().getFloat("music", 1f);
    }

    public static SoundtrackBox shared()
    {
        return instance;
    }

    // Switching to the ambient already playing does not restart it.
    public void setAmbient(Ambient ambient)
    {
        AudioClip clip = ambient == Ambient.action ? actionClip : pauseClip;
        if (source.clip == clip && source.isPlaying)
        {
            return;
        }
        source.clip = clip;
        source.loop = true;
        source.Play();
    }
}
