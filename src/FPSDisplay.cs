/*
 * Shows a frames-per-second readout while Global.G_dwDebug is positive. Update feeds CountFPS
 * every frame, which averages per-frame rates over updateInterval seconds and stores the text that
 * Update draws through NGUI2D once it is initialized.
 */
using UnityEngine;
using Assets._PlayerScript;

public class FPSDisplay : MonoBehaviour
{

    /// <summary>
    /// Seconds between refreshes of the displayed value.
    /// </summary>
    public float updateInterval = 0.5F;

    private float m_accum;
    private int m_frames;
    private float m_timeleft;
    private float m_timeleft2;

    private string m_format;

    /// <summary>
    /// Both rectangles take Screen.height when the component is constructed, so a later resize does
    /// not move them.
    /// </summary>
    Rect fpsRect = new Rect(50, Screen.height - 50, 150, 25);
    Rect fpsRect2 = new Rect(100, Screen.height - 50, 100, 25);

    // Use this for initialization
    void Start()
    {
        m_timeleft = updateInterval;
        m_timeleft2 = updateInterval;

    }
    void CountFPS(ref int frames, ref string format, ref float accum, ref float timeleft)
    {
        // timeLeftを経過時間分減らす
        timeleft -= Time.deltaTime;
        // Each frame adds its own scaled rate, and the result is the mean of these rates. For
        // example, 30 frames of 1/60 s at timeScale 1 give 1800 / 30 = 60.00 FPS.
        accum += Time.timeScale / Time.deltaTime;
        frames += 1;

        // 時間経過していたら、
        if (timeleft <= 0.0)
        {
            //FPSを計算し画面に表示
            float fps = accum / frames;

            format = System.String.Format("{0:F2} FPS", fps);

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }

    void UpdateFPS()
    {
        CountFPS(ref m_frames, ref m_format, ref m_accum, ref m_timeleft);

    }
    // Update is called once per frame
    void Update()
    {

        if (Global.G_dwDebug > 0)
        {
            UpdateFPS();
            if (NGUI2D.IsInit)
            {
                NGUI2D.DrawUILabel(fpsRect2, m_format, 22);
            }
        }
    }

    void OnGUI()
    {
        if (Global.G_dwDebug > 0)
        {
        }
    }
}
