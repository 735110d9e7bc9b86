// Stand-in for Unity's player loop: the frame loop that calls the MonoBehaviour messages, runs coroutines,
// destroys objects at the end of the frame and switches scenes. The host and the tests drive it with Step/Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static event Action BeforeUpdate, AfterUpdate, AfterLateUpdate, AfterFixedUpdate, OnReset;

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> delayedDestroy = new List<(Object, float)>();
        static readonly List<Component> loadingComponents = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int loadingDepth, sequence;
        static bool sortDirty;

        public static void Run(float seconds, float frameTime = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += frameTime) Step(frameTime);
        }

        public static void Step(float dt)
        {
            SceneManager.ProcessPendingLoad();
            Time.Advance(dt);
            BeforeUpdate?.Invoke();
            RunStarts();
            Time.fixedAccumulator += Time.deltaTime;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                AfterFixedUpdate?.Invoke();
                ResumeCoroutines(c => c.waitingFor is WaitForFixedUpdate);
                Time.inFixedStep = false;
            }
            Broadcast("Update");
            ResumeCoroutines(c => c.resumeFrame < Time.frameCount && (c.waitingFor == null || c.waitingFor is WaitForSeconds && Time.time >= c.resumeTime
                || c.waitingFor is Coroutine other && other.done || c.waitingFor is AsyncOperation op && op.isDone));
            AfterUpdate?.Invoke();
            Broadcast("LateUpdate");
            AfterLateUpdate?.Invoke();
            Render();
            ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);
            Input.EndFrame();
            foreach (var d in delayedDestroy.Where(d => d.time <= Time.time).ToArray()) { delayedDestroy.Remove(d); Object.Destroy(d.obj); }
            // Destruction waits until after rendering and the end-of-frame coroutines, unlike
            // Unity, where it happens after the Update loop but before rendering.
            FlushDestroyed();
        }

        internal static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) o.DestroyNow();
            }
        }

        internal static void DestroyLater(Object obj, float time) => delayedDestroy.Add((obj, time));

        /// <summary>Builds objects whose Awake/OnEnable wait until EndLoad, as a scene load or Instantiate does.</summary>
        public static void BeginLoad() => loadingDepth++;
        public static void EndLoad()
        {
            if (--loadingDepth > 0) return;
            var batch = loadingComponents.OfType<MonoBehaviour>().OrderBy(mb => mb.order).ToArray();
            loadingComponents.Clear();
            foreach (var c in batch)
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        /// <summary>Destroys every object and clears the engine's state (tests call it between scenes).</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            GameObject.all.Clear();
            behaviours.Clear(); pendingStart.Clear(); coroutines.Clear(); destroyQueue.Clear(); delayedDestroy.Clear(); loadingComponents.Clear();
            ScriptableObject.all.Clear();
            loadingDepth = 0;
            Time.ResetClock();
            Input.ResetAll();
            SceneManager.ResetAll();
            OnReset?.Invoke();
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            mb.order = ExecutionOrder(mb.GetType()) * 100000 + ++sequence;
            behaviours.Add(mb);
            sortDirty = true;
            if (loadingDepth > 0) loadingComponents.Add(mb);
            else if (mb.gameObject.activeInHierarchy) Activate(mb);
        }

        static int ExecutionOrder(Type t) => ((DefaultExecutionOrder)t.GetCustomAttributes(typeof(DefaultExecutionOrder), true).FirstOrDefault())?.order ?? 0;

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake", null);
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.live) Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            mb.live = true;
            Call(mb, "OnEnable", null);
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb) || loadingDepth > 0 && !mb.awakened) return;
            if (value) Activate(mb); else Disable(mb);
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            if (loadingDepth > 0)
            {
                if (nowActive) foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true)) if (!loadingComponents.Contains(mb)) loadingComponents.Add(mb);
                return;
            }
            Visit(root, nowActive);
        }

        static void Visit(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (nowActive) { if (go.activeInHierarchy) Activate(mb); }
                else { Disable(mb); StopCoroutine(mb, _ => true); }
            }
            foreach (var child in go.transform.Children.ToArray())
                if (child.gameObject.activeSelf) Visit(child.gameObject, nowActive);
        }

        internal static void ComponentDestroyed(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (mb.gameObject.activeInHierarchy) Disable(mb);
            StopCoroutine(mb, _ => true);
            if (mb.awakened) Call(mb, "OnDestroy", null);
            behaviours.Remove(mb);
            pendingStart.Remove(mb);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.OrderBy(b => b.order).ToArray();
                pendingStart.Clear();
                foreach (var mb in batch)
                {
                    if (mb.started || mb.destroyed) continue;
                    if (!mb.live) continue;
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
        }

        static void Broadcast(string message)
        {
            if (sortDirty) { behaviours.Sort((a, b) => a.order.CompareTo(b.order)); sortDirty = false; }
            foreach (var mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Call(mb, message, null);
        }

        /// <summary>The render step draws nothing; it calls the image-effect hooks of the enabled cameras and OnRenderObject.</summary>
        static void Render()
        {
            foreach (var cam in Object.FindObjectsOfType<Camera>())
            {
                if (!cam.enabled) continue;
                foreach (var mb in cam.GetComponents<MonoBehaviour>())
                {
                    var m = mb.live ? mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                    if (m == null) continue;
                    var src = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight, 24);
                    try { m.Invoke(mb, new object[] { src, cam.targetTexture }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    RenderTexture.ReleaseTemporary(src);
                }
            }
            // Only OnRenderImage and OnRenderObject are sent here; Unity's render step also sends
            // messages such as OnPreRender, OnPostRender and OnGUI.
            Broadcast("OnRenderObject");
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name + withArg), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (withArg ? 1 : 0) && !x.IsGenericMethod);
            return methods[(type, name + withArg)] = m;
        }

        /// <summary>Calls a message method by name, as Unity does; an exception is logged and the loop goes on.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name, true);
            object[] args = null;
            if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) args = new[] { arg };
            else if ((m = Find(mb.GetType(), name, false)) == null) return false;
            try
            {
                var result = m.Invoke(mb, args);
                // Any message that returns an IEnumerator starts a coroutine here, including
                // Update, which would start a new one every frame, unlike Unity, which reports an
                // error that Update, LateUpdate, FixedUpdate or Awake cannot be a coroutine.
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && match(c)).ToArray()) { co.done = true; coroutines.Remove(co); }
        }

        /// <summary>Advances a suspended coroutine at once, as a callback that ends its wait does in Unity.</summary>
        internal static void Resume(Coroutine co)
        {
            if (co != null && !co.done) Advance(co);
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && ready(co)) Advance(co);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                co.waitingFor = y;
                co.resumeFrame = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w: co.resumeTime = Time.time + w.seconds; return;
                    case Coroutine other when other.done: continue;
                    case AsyncOperation op when op.isDone: continue;
                    case IEnumerator nested when !(y is Coroutine): co.stack.Push(nested); co.waitingFor = null; continue;
                    case WaitForEndOfFrame _: case WaitForFixedUpdate _: case Coroutine _: case AsyncOperation _: return;
                    default: co.waitingFor = null; return;
                }
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
    }
}
