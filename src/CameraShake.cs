using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float duration = 0.2f;
    public float magnitude = 0.05f;

    /// <summary>
    /// Shakes the target's localPosition for duration seconds, then puts it back where it was.
    /// </summary>
    public void cameraShakem(GameObject target)
    {
        StartCoroutine(Shake(target.transform));
    }

    private IEnumerator Shake(Transform target)
    {
        Vector3 original = target.localPosition;
        float offset = magnitude;
        for (float end = Time.time + duration; Time.time < end && target != null; offset = -offset)
        {
            target.localPosition = original + new Vector3(offset, offset, 0f);
            yield return null;
        }
        if (target != null)
        {
            target.localPosition = original;
        }
    }
}
