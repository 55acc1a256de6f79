// Stand-in for the engine's player: the host's side, not engine API. It holds the build settings
// (scenes built in code), runs the frame loop and the coroutines, and carries out destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the lists of objects, components, coroutines, pending destroys and scenes that
    /// Physics2D, Physics and the tests read and reset. Play builds the first added scene. Each
    /// Frame sends Start once to live behaviours not yet started, then Update to started ones,
    /// resumes coroutines whose wait is over with WaitForEndOfFrame ones last, destroys what is
    /// due, loads any pending level, and only then advances time and ends the frame's input.
    /// Behaviour methods are found by name through reflection, searched up the base types and
    /// cached per type, null results included.
    /// </summary>
    public static class Player
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public object wait;
            public float until;
            public int frame;
            public bool done;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static float time;
        internal static int frameCount;
        internal static string pendingLevel;

        /// <summary>Set by Application.Quit.</summary>
        public static bool Quit;

        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        public static void Play() { Load(scenes[0].name); }

        /// <summary>The root objects, in creation order.</summary>
        public static GameObject[] Roots() { return objects.Where(g => g.transform.parent == null).ToArray(); }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !Quit; i--) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            foreach (var mb in Behaviours().Where(b => !b.started).ToArray())
            {
                if (!Live(mb)) continue;
                mb.started = true;
                if (Call(mb, "Start", null) is IEnumerator start) StartRoutine(mb, start, null);
            }
            foreach (var mb in Behaviours().Where(b => b.started).ToArray())
                if (Live(mb)) Call(mb, "Update", null);
            foreach (var r in routines.ToArray())
                if (!(r.wait is WaitForEndOfFrame) && (r.wait is WaitForSeconds ? time >= r.until : r.frame < frameCount)) Resume(r);
            foreach (var r in routines.Where(r => r.wait is WaitForEndOfFrame).ToArray()) Resume(r);
            foreach (var d in destroyQueue.Where(d => d.due <= time).ToArray())
            {
                destroyQueue.Remove(d);
                d.obj.DestroyNow();
            }
            if (pendingLevel != null) Load(pendingLevel);
            time += Time.deltaTime;
            Input.EndFrame();
        }

        /// <summary>Destroys every object and clears the engine's state.</summary>
        public static void Reset()
        {
            foreach (var go in Roots()) go.DestroyNow();
            objects.Clear();
            components.Clear();
            routines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            Resources.assets.Clear();
            Application.Clear();
            Input.Clear();
            pendingLevel = null;
            Quit = false;
            time = 0;
            frameCount = 0;
        }

        static void Load(string name)
        {
            pendingLevel = null;
            foreach (var go in Roots().Where(g => !g.keep)) go.DestroyNow();
            int index = scenes.FindIndex(s => s.name == name);
            scenes[index].build();
            Application.loadedLevelName = name;
            Console.WriteLine("Level: " + name);
            foreach (var mb in Behaviours().ToArray())
                if (mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", index);
        }

        static IEnumerable<MonoBehaviour> Behaviours() { return components.OfType<MonoBehaviour>(); }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r)
        {
            if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || !r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.body.Current;
            r.frame = frameCount;
            if (r.wait is WaitForSeconds w) r.until = time + w.seconds;
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }

        /// <summary>Calls the named method, with no parameter or with the value, if the behaviour has it.</summary>
        internal static object Call(MonoBehaviour mb, string name, object value)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); throw; }
        }
    }
}
