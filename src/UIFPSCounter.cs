using UnityEngine;

public class UIFPSCounter : MonoBehaviour
{
    float updateInterval = 0.25f;

    float accum = 0;
    float frames = 0;
    float timeleft;
    
    public UILabel fpsLabel;

    void Start()
    {
        timeleft = updateInterval;
    }

    /// <summary>
    /// Averages the instant rate, timeScale / deltaTime, over each 0.25 s window. For example, 15
    /// frames at 0.0167 s give about 60.
    /// </summary>
    void Update()
    {
        // No frame time while the time scale is 0; the label keeps its last value.
        if (Time.deltaTime == 0) return;
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if(timeleft <= 0.0)
        {
            float fps = accum / frames;

            fpsLabel.text = fps.ToString("f2");

            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
