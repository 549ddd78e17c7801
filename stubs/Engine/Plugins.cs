// Stand-in for DOTween (DG.Tweening: a tween moves its transform linearly over its duration as
// frames step) and Photon Fusion (Fusion: an [Rpc] method runs locally, with no network).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType
    {
        Linear
    }

    public enum RotateMode
    {
        WorldAxisAdd
    }

    public enum Ease
    {
        OutSine
    }

    public class Tweener
    {
        internal Transform target;
        internal float duration;
        internal float elapsed;
        internal System.Action<float> apply;

        /// <summary>Kept for the caller's chain; the stand-in moves linearly.</summary>
        public Tweener SetEase(Ease ease)
        {
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        /// <summary>Moves through the waypoints (copied now), each segment by its share of the length.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            var points = new List<Vector3> { target.position };
            points.AddRange(path);
            float length = 0f;
            for (int i = 1; i < points.Count; i++)
            {
                length += (points[i] - points[i - 1]).magnitude;
            }
            return Add(target, duration, f =>
            {
                float left = f * length;
                for (int i = 1; i < points.Count; i++)
                {
                    float segment = (points[i] - points[i - 1]).magnitude;
                    if (left <= segment || i == points.Count - 1)
                    {
                        target.position = points[i - 1] + (points[i] - points[i - 1]) * (segment > 0f ? System.Math.Min(left / segment, 1f) : 1f);
                        return;
                    }
                    left -= segment;
                }
            });
        }

        /// <summary>WorldAxisAdd: adds the angles to the current ones over the duration.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.WorldAxisAdd)
        {
            Vector3 start = target.localEulerAngles;
            return Add(target, duration, f => target.localEulerAngles = start + endValue * f);
        }

        static Tweener Add(Transform target, float duration, System.Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Tick(float deltaTime)
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                tween.elapsed += deltaTime;
                bool done = tween.target == null || tween.elapsed >= tween.duration;
                if (tween.target != null)
                {
                    tween.apply(tween.duration > 0f ? System.Math.Min(tween.elapsed / tween.duration, 1f) : 1f);
                }
                if (done)
                {
                    tweens.Remove(tween);
                }
            }
        }
    }
}

namespace Fusion
{
    /// <summary>HasInputAuthority is set by the host.</summary>
    public class NetworkObject : MonoBehaviour
    {
        public bool HasInputAuthority;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class RpcAttribute : System.Attribute
    {
    }
}
