/*
 * Caps the frame rate by hand. Vsync is turned off and Unity's own target is set very high, then a
 * coroutine waits after every frame until the next deadline, with deadlines spaced
 * 1/TargetFrameRate apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrameRateManager : MonoBehaviour
{

    [Header("Frame Settings")]
    private readonly int MaxRate = 9999;
    public float TargetFrameRate = 60.0f;

    private float currentFrameTime;

    void Awake()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = MaxRate;

        currentFrameTime = Time.realtimeSinceStartup;
        StartCoroutine("WaitForNextFrame");
    }

    IEnumerator WaitForNextFrame()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            currentFrameTime += 1.0f / TargetFrameRate;
            var t = Time.realtimeSinceStartup;
            // Sleeps until 10 ms before the deadline, 16.7 ms per frame at 60, then busy-waits for
            // the rest. A frame that is already late gets no wait.
            var sleepTime = currentFrameTime - t - 0.01f;
            if (sleepTime > 0)
                System.Threading.Thread.Sleep((int)(sleepTime * 1000));
            while (t < currentFrameTime)
                t = Time.realtimeSinceStartup;
        }
    }
}
