// Stand-in for the Unity engine: MonoBehaviour, coroutines, Invoke and the frame loop that drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because '" + name + "' is inactive");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal bool atEndOfFrame;
    }

    public sealed class WaitForEndOfFrame { }

    /// <summary>Stand-in only: the loop the host calls to run frames, in the engine's order.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static int frameCount { get; private set; }
        public static bool inFrame { get; private set; }

        /// <summary>The scene's root objects, in order.</summary>
        public static IReadOnlyList<GameObject> sceneRoots { get { return roots; } }

        /// <summary>Empties the scene and every queue, as loading a new scene does.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) root.DestroyNow();
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            Input.Reset();
            Time.time = 0f;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
        }

        internal static void Step(Coroutine co)
        {
            if (co.done) return;
            if (!co.routine.MoveNext())
            {
                co.done = true;
                return;
            }
            co.atEndOfFrame = co.routine.Current is WaitForEndOfFrame;
            // Every yielded value other than WaitForEndOfFrame resumes on the next frame here,
            // including null, WaitForSeconds and a nested Coroutine. Unity instead waits out the
            // seconds or the nested routine.
            co.resumeFrame = co.atEndOfFrame ? (inFrame ? frameCount : frameCount + 1) : frameCount + 1;
        }

        /// <summary>Runs one frame of deltaTime seconds: Updates, coroutines, Invokes, end of frame, destroys.</summary>
        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            inFrame = true;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToList()) behaviours.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
            // Only Update is called each frame; this stub never runs FixedUpdate or LateUpdate,
            // which Unity calls around it.
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
            }
            Resume(false);
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.owner != null) Find(due.owner.GetType(), due.method)?.Invoke(due.owner, null);
            }
            Resume(true);
            foreach (Object o in pendingDestroy.ToList()) Object.DestroyImmediate(o);
            pendingDestroy.Clear();
            coroutines.RemoveAll(c => c.done);
            inFrame = false;
            Input.EndFrame();
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && co.atEndOfFrame == endOfFrame && co.resumeFrame <= frameCount) Step(co);
            }
        }
    }
}
