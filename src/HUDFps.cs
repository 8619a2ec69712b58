/*
 * Measures frame rate in fixed windows while recording is on. Each Update adds that frame's rate,
 * scaled by timeScale, and once updateInterval has elapsed the mean over the window becomes one
 * sample. StartRecording resets all counters and drops the first window it completes.
 * StopRecording ends sampling and averages the kept samples into avg.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class HUDFps : MonoBehaviour
{
    // Samples are taken at this interval
    public float updateInterval = 0.5f;

    // Internal fps accumulation
    private float accum;
    private int frames;
    private float timeleft;
    private float avg;

    private List<float> fpsList = new List<float>();

    public bool logFPSData = false;

    /// <summary>
    /// Starts at 80, so only samples below 80 ever lower it.
    /// </summary>
    private float minFPS = 80f;

    private bool firstFrame = true;

    private bool recording = false;

    void Start()
    {
        timeleft = updateInterval;
    }

    /// <summary>
    /// Starts recording after delay seconds of scaled game time.
    /// </summary>
    IEnumerator WaitAndStartRecording(float delay)
    {
        yield return new WaitForSeconds(delay);
        StartRecording();
    }

    public void StartRecording()
    {
        // A new recording starts from no samples and drops its own first interval.
        fpsList.Clear();
        minFPS = 80f;
        timeleft = updateInterval;
        accum = 0.0F;
        frames = 0;
        firstFrame = true;
        recording = true;
    }

    public void StopRecording()
    {
        recording = false;
        CleanUp();
    }

    void Update()
    {
        if (recording == false)
        {
            return;
        }

        timeleft -= Time.deltaTime;
        // timeScale divided by deltaTime is the frame's own rate. For example, 30 frames of 1/60 s
        // at timeScale 1 add 1800 in total, so a window of about 0.5 s averages 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - store the average and start new interval
        if (timeleft <= 0.0)
        {
            // This is the mean of the per-frame rates, not the frame count divided by elapsed
            // time.
            float fps = accum / frames;
            // The first interval is dropped, but its counters are reset like any other.
            if (!firstFrame)
            {
                if (fps < minFPS)
                {
                    minFPS = fps;
                }

                fpsList.Add(fps);
            }
            else
            {
                firstFrame = false;
            }

            // Resetting to a fixed interval, rather than carrying over the overshoot, lets each
            // window run slightly longer than updateInterval.
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }

    private void CleanUp()
    {
        recording = false;

        float sum = 0f;
        for (int i = 0; i < fpsList.Count; i++)
        {
            sum += fpsList[i];
        }

        // avg is the plain mean of the kept samples; the first, dropped window does not count.
        avg = sum / fpsList.Count;

        StringBuilder sb = new StringBuilder();
        if (logFPSData)
        {
            for (int i = 0; i < fpsList.Count; i++)
            {
                sb.Append(fpsList[i].ToString("n2"));
                sb.Append(",");
            }
        }
    }
}
