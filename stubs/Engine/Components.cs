// Stand-in for Unity's built-in components: Camera, Shader and Material, colliders and
// Physics.Raycast (box colliders only), SpriteRenderer, ParticleSystem and sorting.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    /// <summary>Shader.Find gives a supported shader of that name; hosts may set isSupported.</summary>
    public class Shader : Object
    {
        public bool isSupported = true;

        public static Shader Find(string name)
        {
            // This stub always returns a new shader with the requested name, whereas Unity's
            // Shader.Find gives null when no such shader exists.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class BoxCollider2D : Behaviour
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider on an active object that the ray enters.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            direction.Normalize();
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled))
            {
                // Only position, center and local scale shape the box here; Unity uses the
                // collider's full world transform, including rotation and parent scale.
                Vector3 c = box.transform.position + box.center, s = box.transform.localScale;
                float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
                float[] min = { c.x - box.size.x * s.x / 2, c.y - box.size.y * s.y / 2, c.z - box.size.z * s.z / 2 };
                float[] max = { c.x + box.size.x * s.x / 2, c.y + box.size.y * s.y / 2, c.z + box.size.z * s.z / 2 };
                // Because near starts at zero, a ray starting inside a box hits it at distance 0;
                // Unity skips colliders that contain the origin.
                float near = 0f, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < min[i] || o[i] > max[i])
                        {
                            near = float.MaxValue;
                        }
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && (!found || near < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + direction * near, distance = near };
                }
            }
            return found;
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    /// <summary>Keeps only its simulated time and whether it plays; no particles are drawn.</summary>
    public class ParticleSystem : Component
    {
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public bool useAutoRandomSeed { get; set; } = true;
        public MainModule main { get; } = new MainModule();

        public class MainModule
        {
            public bool useUnscaledTime;
            public float simulationSpeed = 1f;
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        /// <summary>restart: time = t; else time += t.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.time = restart ? t : system.time + t;
            }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.isPlaying = true;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.isPlaying = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    system.time = 0f;
                }
            }
        }
    }

    /// <summary>The project's sorting layers; effects go on index 4.</summary>
    public struct SortingLayer
    {
        public string name { get; private set; }

        /// <summary>
        /// A fixed list rebuilt on each read; Unity takes the sorting layers from the project
        /// settings.
        /// </summary>
        public static SortingLayer[] layers => new[] { "Default", "Background", "Board", "Cards", "Effects", "UI" }
            .Select(n => new SortingLayer { name = n }).ToArray();
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
