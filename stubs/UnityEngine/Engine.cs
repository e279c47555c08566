// Stand-in for the Unity engine (not rebuilt): the host's frame loop, the component lifecycle, coroutines, messages and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the MonoBehaviours through frames in the order Unity uses. Each RunFrame calls Start
    /// on every live behaviour that has not started, then Update, due Invoke calls, coroutines,
    /// LateUpdate and end-of-frame coroutines, and finally the deferred destructions. Awake,
    /// OnEnable and OnDisable come through AddComponent, activation and enabling changes, all by
    /// way of Call. A coroutine keeps a stack of nested enumerators and resumes only when its yield
    /// is ready.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static int frameCount { get; private set; }

        private class Invocation { public MonoBehaviour target; public string method; public float at; }

        /// <summary>True while a coroutine waits on a request, a short timer or another coroutine, an invocation is due soon, or a Steam answer waits for SteamAPI.RunCallbacks.</summary>
        public static bool busy
        {
            get { return behaviours.Any(mb => mb.coroutines.Any(c => c.Busy())) || invocations.Any(i => i.at - Time.time < 10f) || Steamworks.Dispatcher.Pending; }
        }
        public static bool waitingOnRequest
        {
            get { return behaviours.Any(mb => mb.coroutines.Any(c => c.waitingOn is WWW w && !w.isDone)); }
        }

        /// <summary>Runs frames until Application.Quit.</summary>
        public static void Run()
        {
            while (!Application.quitRequested) RunFrame();
        }

        public static void RunFrame()
        {
            frameCount++;
            Time.Advance();
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Live())
                if (!mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in Live()) Call(mb, "Update");
            foreach (Invocation inv in invocations.ToList())
            {
                if (inv.at > Time.time || !invocations.Contains(inv)) continue;
                invocations.Remove(inv);
                if (inv.target) Call(inv.target, inv.method);
            }
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in Live()) Call(mb, "LateUpdate");
            ResumeCoroutines(true);
            foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        private static List<MonoBehaviour> Live()
        {
            return behaviours.Where(mb => !mb.destroyed && mb.awoken && mb.isActiveAndEnabled).ToList();
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a message method by name; an exception is logged, as Unity does, and the frame goes on.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && m.ReturnType == typeof(IEnumerator)) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) received |= Call(mb, name, arg);
            return received;
        }

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && go.GetComponents(needed).Length == 0) AddComponent(go, needed, fill);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (fill) SceneStandIn.Fill(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (go.activeInHierarchy) Awaken(mb);
            }
            return c;
        }

        internal static void Register(GameObject go)
        {
            behaviours.AddRange(go.components.OfType<MonoBehaviour>());
        }

        private static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive) Awaken(mb);
                else
                {
                    foreach (Coroutine c in mb.coroutines.ToList()) c.Stop();
                    if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b, bool nowEnabled)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (nowEnabled) Awaken(mb);
            else if (mb.awoken) Call(mb, "OnDisable");
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (Component c in go.components.Where(c => !(c is Transform)).ToList()) DestroyComponent(c, wasActive);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component comp && !(obj is Transform)) DestroyComponent(comp, comp.gameObject.activeInHierarchy);
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool wasActive)
        {
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.coroutines.ToList()) co.Stop();
                if (wasActive && mb.enabled && mb.awoken) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
                CancelInvoke(mb, null);
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(c);
            c.Advance();
            return c;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                foreach (Coroutine c in mb.coroutines.ToList())
                    if (!c.done && c.Ready(endOfFrame)) c.Advance();
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            invocations.Add(new Invocation { target = target, method = method, at = Time.time + delay });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invocations.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Ready has no case for this yield, so it resumes the next frame as a null yield would; Unity
    /// resumes it after the next physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly IEnumerator first;
        internal readonly string methodName;
        internal object waitingOn;
        private float resumeAt;
        private int startFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            first = routine;
            stack.Push(routine);
        }

        internal bool Busy()
        {
            // A finished request still needs the frame in which the coroutine resumes.
            return !done && (waitingOn is WaitForSeconds ? resumeAt - Time.time < 10f : true);
        }

        internal bool Started(IEnumerator routine) { return ReferenceEquals(first, routine); }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (startFrame == Engine.frameCount && !(waitingOn is Coroutine)) return false;
            if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
            if (waitingOn is Coroutine c) return c.done;
            if (waitingOn is WWW www) return www.isDone;
            if (waitingOn is IEnumerator e) return !e.MoveNext();
            return true;
        }

        internal void Advance()
        {
            waitingOn = null;
            startFrame = Engine.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingOn = current;
                if (current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                return;
            }
        }
    }
}
