using UnityEngine;
[RequireComponent(typeof(UILabel))]
public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5F;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private UILabel label;

    void Start()
    {
        label = GetComponent<UILabel>();

        if (!label)
        {
            enabled = false;
            return;
        }

        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Averages per-frame FPS, scaled by timeScale so slow motion reads lower; e.g. frames of
        // 0.02 s at timeScale 1 give 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            label.text = System.String.Format("{0:F0}", fps);

            if (fps < 10)
                label.color = Color.red;
            else
                if (fps < 30)
                label.color = Color.yellow;
            else
                label.color = Color.green;
            // The overshoot past zero is dropped, so each interval restarts at the full length.
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
