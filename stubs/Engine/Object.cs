// Stand-in for UnityEngine.Object, Component, Behaviour, MonoBehaviour and ScriptableObject: a
// destroyed object compares equal to null and converts to false, as in Unity.
using System;
using System.Collections;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61
    }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public HideFlags hideFlags;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Unity returns the name followed by the type in parentheses, such as "Cube
        /// (UnityEngine.GameObject)". This stub returns the bare name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>At the end of the frame, or t seconds of engine time later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyNow();
            }
            else if (obj is Component component && !(obj is Transform))
            {
                component.gameObject.RemoveComponent(component);
            }
            else
            {
                // Unity refuses to destroy a Transform and logs an error, but this stub marks it
                // destroyed.
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component component ? component.gameObject : target as GameObject;
            if (go != null)
            {
                // Unity logs a warning and does nothing for an object that is not a root. This
                // stub marks that object's root instead.
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>Copies the object, its children and components; the copy is named name + "(Clone)".</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only GameObject originals work here: a component or ScriptableObject makes the cast
            // give null, and the call throws. Unity clones those too.
            return (original as GameObject).CloneUnder(parent) as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Components of type T on active objects only.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new System.Collections.Generic.List<T>();
            // Only components are scanned, so asking for GameObject or ScriptableObject types
            // gives an empty array, where Unity returns them.
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is T match)
                        {
                            found.Add(match);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual void Activate()
        {
        }

        internal virtual void Deactivate()
        {
        }

        internal Component CloneFor(GameObject owner)
        {
            // MemberwiseClone is shallow, so list and array fields are shared with the original.
            // References to the original's children are not remapped to the copy as Unity does.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.ResetState();
            return copy;
        }

        internal virtual void ResetState()
        {
        }
    }

    /// <summary>A component that can be enabled; a MonoBehaviour gets Unity's messages by name.</summary>
    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken;
        internal bool onEnableSent;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (value && awoken && !onEnableSent && gameObject.activeInHierarchy)
                {
                    onEnableSent = true;
                    EngineLoop.Send(this, "OnEnable");
                }
                else if (!value && onEnableSent)
                {
                    onEnableSent = false;
                    EngineLoop.Send(this, "OnDisable");
                }
            }
        }

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Send(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (isEnabled && !onEnableSent)
            {
                onEnableSent = true;
                EngineLoop.Send(this, "OnEnable");
            }
        }

        internal override void Deactivate()
        {
            EngineLoop.StopCoroutines(this);
            if (onEnableSent)
            {
                onEnableSent = false;
                EngineLoop.Send(this, "OnDisable");
            }
        }

        internal override void ResetState()
        {
            awoken = onEnableSent = started = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once; the engine loop advances it after.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Unity's CreateInstance also sends Awake and OnEnable. This stub only runs the
            // constructor.
            return Activator.CreateInstance<T>();
        }
    }
}
