// Stand-in for UnityEngine.GameObject: components, activation and the lifecycle messages that
// go with it (AddComponent runs Awake then OnEnable at once while the object is active).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        bool active = true;

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            EngineLoop.EnsureContext();
            this.name = name;
            transform = components.Any(t => typeof(RectTransform).IsAssignableFrom(t)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            EngineLoop.objects.Add(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                PropagateActivation(!was);
            }
        }

        internal void PropagateActivation(bool nowActive)
        {
            foreach (Component component in components.ToArray())
            {
                if (nowActive && !activeInHierarchy)
                {
                    return;
                }
                if (nowActive)
                {
                    component.Activate();
                }
                else
                {
                    component.Deactivate();
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.PropagateActivation(nowActive);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the [RequireComponent] types first.</summary>
        public Component AddComponent(Type type)
        {
            EngineLoop.EnsureContext();
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in require.types)
                {
                    if (GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                component.Activate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            // This stub compares the whole name only; Unity's GameObject.Find reads a name
            // containing '/' as a path through the hierarchy.
            return EngineLoop.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal void RemoveComponent(Component component)
        {
            if (activeInHierarchy)
            {
                component.Deactivate();
            }
            components.Remove(component);
            component.destroyed = true;
        }

        internal void DestroyNow()
        {
            if (activeInHierarchy)
            {
                PropagateActivation(false);
            }
            transform.parent?.children.Remove(transform);
            MarkDestroyed();
        }

        void MarkDestroyed()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.MarkDestroyed();
            }
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            destroyed = true;
            EngineLoop.objects.Remove(this);
        }

        /// <summary>
        /// Copies this object and its children; component fields are copied as they are, and those
        /// that point into the copied hierarchy are pointed at the copy.
        /// </summary>
        internal GameObject CloneUnder(Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(map);
            copy.name = name + "(Clone)";
            foreach (Object mapped in map.Values)
            {
                if (mapped is Component component && !(component is Transform))
                {
                    Remap(component, map);
                }
            }
            Vector3 local = parent == null ? transform.position : transform.localPosition;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = local;
            if (copy.activeInHierarchy)
            {
                copy.PropagateActivation(true);
            }
            return copy;
        }

        GameObject CopyTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name);
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            copy.transform.localScale = transform.localScale;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component component in components)
            {
                if (!(component is Transform))
                {
                    Component clone = component.CloneFor(copy);
                    copy.components.Add(clone);
                    map[component] = clone;
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    // Only fields whose own type is an Object are redirected; references inside
                    // arrays, lists or nested serializable classes still point at the source
                    // hierarchy, where Unity's Instantiate would point them at the copy.
                    if (typeof(Object).IsAssignableFrom(field.FieldType) && field.GetValue(component) is Object value && map.TryGetValue(value, out Object mapped))
                    {
                        field.SetValue(component, mapped);
                    }
                }
            }
        }
    }
}
