using UnityEngine;

// Sound effects. Game sounds stay silent while mute is set (AkMonoEvent mutes them outside play); the menu
// sounds (playFxForMenu, playUIFx, playChangeVolumeFx) play regardless.
public class SoundFxBox : MonoBehaviour
{
    public AudioSource source;
    public AudioSource alarmeSource;
    public AudioSource scoreSource;
    public AudioSource walkingSource;

    public AudioClip buttonPress, uiFx, changeVolume, alarme, changeWeapon, die, explosion, fleshJuicyImpact, wallImpact,
        handGun, rifleGun, rocketLaunch, shotgunLaunch, mineLaunch, hightScore, scoreCalculating, landing, takeBonus,
        trrigerSpeed, walking, levelup;

    public bool mute;
    public float volume = 1f;

    private static SoundFxBox instance;

    void Awake()
    {
        instance = this;
        // The volume saved by UIAudioController ("sfx") applies from the start.
        volume = KeyValueStorage.shared().getFloat("sfx", 1f);
    }

    public static SoundFxBox Shared()
    {
        return instance;
    }

    void play(AudioClip clip)
    {
        if (!mute)
        {
            playFxForMenu(clip);
        }
    }

    // Starts the clip looped on its own source, or stops it; muted game sounds do not start.
    void loop(AudioSource s, AudioClip clip, bool active, bool looped = true)
    {
        if (active && !mute)
        {
            s.clip = clip;
            s.loop = looped;
            s.volume = volume;
            s.Play();
        }
        else
        {
            s.Stop();
        }
    }

    public void playFxForMenu(AudioClip clip)
    {
        if (clip != null)
        {
            source.PlayOneShot(clip, volume);
        }
    }

    public void playUIFx()
    {
        playFxForMenu(uiFx);
    }

    // Sample played at the volume just picked on the slider.
    public void playChangeVolumeFx(float v)
    {
        if (changeVolume != null)
        {
            source.PlayOneShot(changeVolume, v);
        }
    }

    public void playAlarme(bool active)
    {
        loop(alarmeSource, alarme, active);
    }

    public void playScoreCalculating(bool active)
    {
        loop(scoreSource, scoreCalculating, active);
    }

    // Plays once through the score source; false stops it.
    public void playHightScore(bool active)
    {
        loop(scoreSource, hightScore, active, false);
    }

    // Called every physics step with the hero's speed: the walking loop runs while the hero moves.
    public void playWalking(float speed)
    {
        bool active = speed > 0 && !mute;
        if (active && !walkingSource.isPlaying)
        {
            loop(walkingSource, walking, true);
        }
        else if (!active && walkingSource.isPlaying)
        {
            walkingSource.Stop();
        }
    }

    public void playChangeWeapon()
    {
        play(changeWeapon);
    }

    public void playDie(Vector3 position)
    {
        play(die);
    }

    public void playExplosion(Vector3 position)
    {
        play(explosion);
    }

    public void playFleshJuicyImpact(Vector3 position)
    {
        play(fleshJuicyImpact);
    }

    public void playWallImpact(Vector3 position)
    {
        play(wallImpact);
    }

    public void playHandGun(Vector3 position, bool isHero)
    {
        play(handGun);
    }

    public void playRifleGun(Vector3 position, bool isHero)
    {
        play(rifleGun);
    }

    public void playRocketLaunch(Vector3 position, bool isHero)
    {
        play(rocketLaunch);
    }

    public void playShotgunLaunch(Vector3 position)
    {
        play(shotgunLaunch);
    }

    public void playMineLaunch()
    {
        play(mineLaunch);
    }

    public void playLanding(Vector3 position)
    {
        play(landing);
    }

    public void playTakeBonus()
    {
        play(takeBonus);
    }

    public void playTrrigerSpeed()
    {
        play(trrigerSpeed);
    }

    public void playLevelup()
    {
        play(levelup);
    }
}
