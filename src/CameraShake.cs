/*
 * Shakes the main camera; it sits on the camera next to ClickDetector, which owns the camera's
 * position. Shake starts a run that each frame adds a new random offset of up to magnitude world
 * units and takes the last frame's offset back, so ClickDetector's own moves in between (drags,
 * zoom clamps, smooth moves) stay; when the duration is over the last offset is taken back. Runs
 * that overlap each take back only their own offsets.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private static CameraShake instance = null;

    void Awake()
    {
        instance = this;
    }

    public static void Shake(float duration, float magnitude)
    {
        instance.StartCoroutine(instance.ShakeCoroutine(duration, magnitude));
    }

    IEnumerator ShakeCoroutine(float duration, float magnitude)
    {
        Vector3 lastOffset = Vector3.zero;
        float time = 0;

        while (time < duration)
        {
            Vector3 offset = new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
            transform.position += offset - lastOffset;
            lastOffset = offset;
            time += Time.deltaTime;
            yield return null;
        }

        transform.position -= lastOffset;
    }
}
