// Stand-in for Unity's player loop, with Time, coroutines and their waits, and SceneManager.
// Hosts (tests and examples/Start) build scenes by hand and call EngineLoop.Step() for each frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        /// <summary>
        /// This stub makes deltaTime settable with a fixed default step, so hosts choose how far
        /// each frame advances; Unity's deltaTime is read-only and measured from real frame time.
        /// </summary>
        public static float deltaTime { get; set; } = 0.02f;
        /// <summary>
        /// There is no timeScale, so unscaled and scaled delta are always equal in this stub.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        public static float time => (float)now;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Behaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingOn;
        internal double resumeAt;
        internal int frame;
        internal bool finished;

        internal Coroutine(Behaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string activeScene = "";
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Func<bool> done, Action then)> waits = new List<(Func<bool>, Action)>();
        static readonly List<(double due, Object target)> destroys = new List<(double, Object)>();
        static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static MainLoopContext context = new MainLoopContext();

        /// <summary>One frame: time, scene load, awaits, Start, Update, coroutines, LateUpdate, tweens, destroys.</summary>
        public static void Step()
        {
            EnsureContext();
            Time.frameCount++;
            Time.now += Time.deltaTime;
            LoadPendingScene();
            RunContinuations();
            Behaviour[] behaviours = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
            foreach (Behaviour behaviour in behaviours)
            {
                if (!behaviour.started && Running(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // Only Start, Update and LateUpdate are sent each step; FixedUpdate and the other
            // per-frame messages Unity sends never run in this stub.
            Broadcast(behaviours, "Update");
            RunCoroutines();
            Broadcast(behaviours, "LateUpdate");
            DG.Tweening.ShortcutExtensions.Tick(Time.deltaTime);
            foreach (var entry in destroys.ToArray())
            {
                if (entry.due <= Time.now + 1e-6)
                {
                    destroys.Remove(entry);
                    Object.DestroyImmediate(entry.target);
                }
            }
            Input.EndFrame();
            RunContinuations();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Steps frames until the condition holds (true) or the wall-clock timeout passes (false).</summary>
        public static bool StepUntil(Func<bool> condition, float timeoutSeconds = 10f)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (DateTime.UtcNow < end)
            {
                Step();
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(1);
            }
            return false;
        }

        /// <summary>Destroys every object and clears time, input, prefs and pending work.</summary>
        public static void Reset()
        {
            DestroyRoots(false);
            objects.Clear();
            coroutines.Clear();
            lock (waits)
            {
                waits.Clear();
            }
            destroys.Clear();
            sceneLoads.Clear();
            pendingScene = null;
            activeScene = "";
            Time.now = 0;
            Time.frameCount = 0;
            Time.deltaTime = 0.02f;
            Input.EndFrame();
            Input.axes.Clear();
            PlayerPrefs.DeleteAll();
            SystemInfo.supportsImageEffects = true;
            DG.Tweening.ShortcutExtensions.tweens.Clear();
            context = new MainLoopContext();
            EnsureContext();
        }

        /// <summary>Makes `await` continuations on this thread come back through the frame step.</summary>
        internal static void EnsureContext()
        {
            if (SynchronizationContext.Current != context)
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        internal static void WhenDone(Func<bool> done, Action then)
        {
            lock (waits)
            {
                waits.Add((done, then));
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((Time.now + delay, target));
        }

        internal static AsyncOperation LoadScene(string sceneName)
        {
            pendingScene = sceneName;
            var operation = new AsyncOperation();
            sceneLoads.Add(operation);
            return operation;
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null)
            {
                return;
            }
            DestroyRoots(true);
            activeScene = pendingScene;
            pendingScene = null;
            foreach (AsyncOperation operation in sceneLoads)
            {
                operation.SetDone();
            }
            sceneLoads.Clear();
        }

        static void DestroyRoots(bool keepDontDestroyOnLoad)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !(keepDontDestroyOnLoad && go.dontDestroyOnLoad))
                {
                    Object.DestroyImmediate(go);
                }
            }
        }

        static void RunContinuations()
        {
            context.Drain();
            (Func<bool> done, Action then)[] ready;
            lock (waits)
            {
                ready = waits.Where(w => w.done()).ToArray();
                waits.RemoveAll(w => ready.Contains(w));
            }
            foreach (var wait in ready)
            {
                wait.then();
            }
            context.Drain();
        }

        static bool Running(Behaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void Broadcast(Behaviour[] behaviours, string message)
        {
            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour.started && Running(behaviour))
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>Calls the message method by name, private ones too; an exception is logged, as Unity does.</summary>
        internal static void Send(Behaviour behaviour, string message)
        {
            EnsureContext();
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = behaviour.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                // The return value is dropped, so an IEnumerator Start only builds its iterator
                // and none of its body runs; Unity runs such a Start as a coroutine.
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(Behaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                coroutine.finished = true;
                coroutines.Remove(coroutine);
            }
        }

        static void Advance(Coroutine coroutine)
        {
            coroutine.frame = Time.frameCount;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                coroutine.finished = true;
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.waitingOn = coroutine.routine.Current;
            if (coroutine.waitingOn is WaitForSeconds wait)
            {
                coroutine.resumeAt = Time.now + wait.seconds;
            }
            else if (coroutine.waitingOn is IEnumerator nested)
            {
                coroutine.waitingOn = StartCoroutine(coroutine.owner, nested);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.finished || coroutine.frame >= Time.frameCount)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutines(coroutine.owner);
                    continue;
                }
                bool ready = coroutine.waitingOn switch
                {
                    WaitForSeconds _ => Time.now >= coroutine.resumeAt - 1e-4,
                    WaitUntil until => until.predicate(),
                    AsyncOperation operation => operation.isDone,
                    Coroutine other => other.finished,
                    _ => true
                };
                if (ready)
                {
                    Advance(coroutine);
                }
            }
        }

        sealed class MainLoopContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Enqueue((d, state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            /// <summary>Runs what was posted before this call; later posts wait for the next drain.</summary>
            internal void Drain()
            {
                for (int count = queue.Count; count > 0 && queue.TryDequeue(out var item); count--)
                {
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are not written: a load destroys what DontDestroyOnLoad did not keep, on the next step.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineLoop.activeScene };
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineLoop.LoadScene(sceneName);
        }
    }
}
