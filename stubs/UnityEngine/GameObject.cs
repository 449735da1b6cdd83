// Stand-in for the Unity engine: GameObject, Component, Behaviour and their life cycle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] Transform transformField;

        /// <summary>
        /// An object made with new gets a RectTransform here and joins the scene roots at once,
        /// while in Unity it gets a plain Transform.
        /// </summary>
        public GameObject(string name) : this(name, typeof(RectTransform), true) { }

        internal GameObject(string name, Type transformType, bool inScene)
        {
            this.name = name;
            transformField = (Transform)Activator.CreateInstance(transformType);
            transformField.gameObject = this;
            components.Add(transformField);
            if (inScene) Engine.roots.Add(this);
        }

        /// <summary>Stand-in only: makes this root a prefab asset, outside the scene; its clones are not.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name, typeof(RectTransform), false);
            go.isAsset = true;
            return go;
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transformField; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfField || t.gameObject.isAsset) return false;
                }
                return Engine.roots.Contains(transformField.Root().gameObject);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            RefreshActive();
        }

        /// <summary>Runs Awake, OnEnable and OnDisable for this object and its children where their state changed.</summary>
        internal void RefreshActive()
        {
            if (destroyed) return;
            foreach (Component c in components.ToList())
            {
                if (c is Behaviour b) b.RefreshState();
            }
            foreach (Transform child in transformField.children.ToList())
            {
                child.gameObject.RefreshActive();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // Components named by RequireComponent attributes are not added here, whereas Unity's
            // AddComponent adds them. Awake and OnEnable run at once only if the object is active
            // in the hierarchy.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            FillSerializedNulls(c);
            components.Add(c);
            if (c is Behaviour b) b.RefreshState();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed) result.Add(t);
            }
            foreach (Transform child in go.transformField.children)
            {
                Collect(child.gameObject, includeInactive, result);
            }
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b) b.Shutdown();
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transformField.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components.ToList())
            {
                if (c is Behaviour b) b.Shutdown();
                c.destroyed = true;
            }
            transformField.SetParentInternal(null);
            Engine.roots.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public bool TryGetComponent<T>(out T component) { return owner.TryGetComponent(out component); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] bool enabledNotified;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                RefreshState();
            }
        }

        public bool isActiveAndEnabled { get { return enabledNotified; } }

        internal void RefreshState()
        {
            if (destroyed || owner == null) return;
            bool active = owner.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                // Start is never called anywhere in this stub, while Unity calls it once before
                // the first Update of an enabled behaviour. Only Awake, OnEnable, OnDisable,
                // Update and OnDestroy run here.
                Engine.Call(this, "Awake");
                if (destroyed || !owner.activeInHierarchy) return;
            }
            bool wanted = owner.activeInHierarchy && m_Enabled;
            if (wanted == enabledNotified) return;
            enabledNotified = wanted;
            if (!owner.activeInHierarchy) Engine.StopCoroutines(this);
            Engine.Call(this, wanted ? "OnEnable" : "OnDisable");
        }

        internal void Shutdown()
        {
            if (enabledNotified)
            {
                enabledNotified = false;
                Engine.Call(this, "OnDisable");
            }
            Engine.StopCoroutines(this);
            if (awoken) Engine.Call(this, "OnDestroy");
        }
    }
}
