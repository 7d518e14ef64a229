// Stand-in for the Unity engine's player loop: lifecycle messages, coroutines, Invoke, time,
// scene loads and the frame loop that a host drives through Engine.Step (stand-in only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        private IEnumerator routine;
        private int resumeFrame;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool IsDue
        {
            get { return Engine.frame >= resumeFrame && Time.time >= resumeTime; }
        }

        /// <summary>
        /// Runs the routine to its next yield; false once it has ended.
        /// </summary>
        internal bool Advance()
        {
            if (!owner || !owner.gameObject.activeInHierarchy || !Lifecycle.Run(() => routine.MoveNext()))
            {
                Scheduler.coroutines.Remove(this);
                return false;
            }
            resumeFrame = Engine.frame + 1;
            // Only WaitForSeconds delays a routine. Any other yielded value, including a Coroutine
            // or an AsyncOperation, resumes it on the next frame, whereas Unity waits for that
            // routine to end or that load to finish.
            resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
            return true;
        }
    }

    internal static class Scheduler
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal float dueTime;
        }

        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();

        internal static void RunDue()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine) && coroutine.IsDue)
                    coroutine.Advance();
            foreach (Invocation invocation in invokes.Where(i => Time.time >= i.dueTime).ToArray())
            {
                invokes.Remove(invocation);
                if (invocation.owner)
                    Lifecycle.Call(invocation.owner, invocation.methodName);
            }
        }
    }

    /// <summary>
    /// Awake, OnEnable, Start, OnDisable and OnDestroy as Unity calls them.
    /// </summary>
    internal static class Lifecycle
    {
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<Component> awoken = new HashSet<Component>();
        internal static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        internal static void Reset()
        {
            awoken.Clear();
            pendingStarts.Clear();
            started.Clear();
        }

        internal static bool HasStarted(MonoBehaviour behaviour)
        {
            return started.Contains(behaviour);
        }

        internal static void MarkStarted(MonoBehaviour behaviour)
        {
            started.Add(behaviour);
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[(type, name)] = method;
            }
            return method;
        }

        internal static void Call(Component target, string name, object argument = null)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null)
                return;
            object[] arguments = method.GetParameters().Length == 1 ? new[] { argument } : null;
            Run(() => method.Invoke(target, arguments));
        }

        /// <summary>
        /// As in Unity, an exception in a script is logged and the frame goes on.
        /// </summary>
        internal static bool Run(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return false;
            }
        }

        internal static void Run(Action action)
        {
            Run(() => { action(); return true; });
        }

        internal static void Activate(Component component)
        {
            if (awoken.Add(component) && component is MonoBehaviour)
                Call(component, "Awake");
            if (!component.destroyed && component.gameObject.activeInHierarchy && (!(component is Behaviour b) || b.enabled))
                Enable(component);
        }

        internal static void Enable(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Call(behaviour, "OnEnable");
                if (!started.Contains(behaviour) && !pendingStarts.Contains(behaviour))
                    pendingStarts.Add(behaviour);
            }
        }

        internal static void Deactivate(Component component, bool destroying)
        {
            if (component is MonoBehaviour behaviour && behaviour.enabled)
                Call(component, "OnDisable");
            if (destroying && awoken.Contains(component) && component is MonoBehaviour)
                Call(component, "OnDestroy");
        }

        internal static void HierarchyActiveChanged(GameObject root, bool nowActive, bool destroying = false)
        {
            if (nowActive)
                ActivateTree(root);
            else
                DeactivateTree(root, true, destroying);
        }

        private static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component component in go.components.ToArray())
                if (!component.destroyed && go.activeInHierarchy)
                    Activate(component);
            foreach (Transform child in go.transform.children.ToArray())
                ActivateTree(child.gameObject);
        }

        private static void DeactivateTree(GameObject go, bool isRoot, bool destroying)
        {
            if (!isRoot && !go.activeSelf)
                return;
            foreach (Component component in go.components.ToArray())
            {
                Deactivate(component, destroying);
                Scheduler.coroutines.RemoveAll(c => c.owner == component);
            }
            foreach (Transform child in go.transform.children.ToArray())
                DeactivateTree(child.gameObject, false, destroying);
        }
    }

    /// <summary>
    /// The host loop (stand-in only): the host builds a scene's objects, then runs frames.
    /// </summary>
    public static class Engine
    {
        internal static int frame;

        /// <summary>
        /// One frame of Time.fixedDeltaTime times Time.timeScale.
        /// </summary>
        public static void Step()
        {
            frame++;
            while (Lifecycle.pendingStarts.Count > 0)
            {
                MonoBehaviour[] starting = Lifecycle.pendingStarts.ToArray();
                Lifecycle.pendingStarts.Clear();
                foreach (MonoBehaviour behaviour in starting)
                    Start(behaviour);
            }

            // Every frame lasts exactly Time.fixedDeltaTime times timeScale, and FixedUpdate runs
            // once per frame while timeScale is above zero. Unity runs FixedUpdate zero or more
            // times a frame and gives Update a measured deltaTime.
            float delta = Time.fixedDeltaTime * Time.timeScale;
            Time.deltaTime = delta;
            Time.time += delta;
            if (Time.timeScale > 0)
            {
                CallOnLive("FixedUpdate");
                Physics2D.Step(delta);
            }
            // Only FixedUpdate and Update are sent here. LateUpdate and the other per-frame
            // messages that Unity sends are not.
            CallOnLive("Update");
            Scheduler.RunDue();
            AudioSource.Advance(Time.fixedDeltaTime);
            SceneManager.LoadPendingScene();
        }

        /// <summary>
        /// Steps for that many unscaled seconds.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames; i++)
                Step();
        }

        /// <summary>
        /// Destroys every object, persistent ones too, and resets time, the active scene and its
        /// sceneLoaded listeners. PlayerPrefs and files stay.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in World.objects.ToArray())
                go.DestroyTree(false);
            World.objects.Clear();
            Lifecycle.Reset();
            Scheduler.coroutines.Clear();
            Scheduler.invokes.Clear();
            Physics2D.Reset();
            Input.Reset();
            SceneManager.Reset();
            frame = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
        }

        private static void Start(MonoBehaviour behaviour)
        {
            // One that went inactive waits: OnEnable queues it again.
            if (!behaviour || !behaviour.isActiveAndEnabled || Lifecycle.HasStarted(behaviour))
                return;
            Lifecycle.MarkStarted(behaviour);
            Lifecycle.Call(behaviour, "Start");
        }

        private static void CallOnLive(string methodName)
        {
            foreach (GameObject go in World.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component component in go.components.ToArray())
                    if (component is MonoBehaviour behaviour && behaviour && behaviour.isActiveAndEnabled
                        && Lifecycle.HasStarted(behaviour) && Lifecycle.Find(behaviour.GetType(), methodName) != null)
                        Lifecycle.Call(behaviour, methodName);
            }
        }
    }
}
