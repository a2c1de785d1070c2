/*
 * Applies quality and frame-rate settings and resets per-run counters on Start. On the first load
 * in the process it freezes time and reloads the current level after three real seconds; later
 * loads end the loading screen instead. While enabled, it switches music and sound effects as
 * panels open and forwards application pause to onApplicationPause.
 */
using System;
using UnityEngine;

public class AkMonoEvent : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives the level reload and the second Start takes the else branch.
    /// </summary>
    private static bool isFirstLoad = true;
    
    public static Action<bool> onApplicationPause;

    static int warmupCount;
    static Action warmupOnEnd;

    /// <summary>
    /// Paired with warmupEnd, which lowers the count and calls warmupOnEnd once it reaches zero or
    /// below and a handler is set.
    /// </summary>
    public static void warmupStart()
    {
        warmupCount++;
    }

    public static void warmupEnd()
    {
        warmupCount--;
        if (warmupCount <= 0 && warmupOnEnd != null) {
            warmupOnEnd();
        }
    }

    void Start()
    {
        QualitySettings.SetQualityLevel(3);
        // Mise à zero des coins du billet au prochain
        Money.Shared().resetCollectedCoins();
        Application.targetFrameRate = 60;
        MineItem.resetItemsCount();
        Wrenches.Shared().resetUse();
        PlayerLevel.isAllWeaponMax();

        if(isFirstLoad == true)
        {
            isFirstLoad = false;
            Time.timeScale = 0;
            // True makes the delay use real time, because timeScale was just set to zero.
            AkExternalCoroutine.share.execWithDelay(3, delegate() {
				Application.LoadLevel(Application.loadedLevel);
			}, true);

            warmupOnEnd = null;
        } else {
            LoadingScreenController.instance.loadingEnd();
            warmupOnEnd = null;
        }
    }

    void OnEnable()
    {
        Shader.WarmupAllShaders();
        NavigationList.onPanelOpen += panelChange;
    }

    void OnDisable()
    {
        NavigationList.onPanelOpen -= panelChange;
    }

    void panelChange(NavigationList.Item i)
    {
        // Gameplay pages get action music with effects unmuted, and every other page gets pause
        // music with effects muted.
        switch (i.page) {
            case NavigationPage.ingame:
            case NavigationPage.fixit:
            case NavigationPage.scoreCounter:
                SoundtrackBox.shared().setAmbient(SoundtrackBox.Ambient.action);
                SoundFxBox.Shared().mute = false;
                break;
            default:
                SoundtrackBox.shared().setAmbient(SoundtrackBox.Ambient.pause);
                SoundFxBox.Shared().mute = true;
                break;
        }
    }

    void OnApplicationPause (bool pause)
    {
        if (onApplicationPause != null) {
            onApplicationPause(pause);
        }
    }
}
