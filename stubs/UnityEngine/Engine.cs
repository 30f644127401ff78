// A stand-in for Unity's engine, not the engine: the frame loop, messages, coroutines, Invoke,
// Destroy, scene loading, 2D triggers and mouse messages. The start builds the scenes and prefabs
// and drives the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builds the scene of that name; set by the start.</summary>
        public static Action<string> scenes;
        /// <summary>Builds the prefab that Resources.Load names, or gives null; set by the start.</summary>
        public static Func<string, GameObject> prefabs;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int building, prefabMode, frameCount;
        internal static double time;
        private static string pendingScene;
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Call> calls = new List<Call>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static List<GameObject> pressed = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private const double Late = 1e-5;

        private class Routine { public MonoBehaviour owner; public IEnumerator it; public int frame; public double time; public bool dead; }
        private class Call { public MonoBehaviour owner; public string method; public double time; }

        /// <summary>
        /// One frame: pending Starts, the player's input, Updates, due Invokes and coroutines,
        /// trigger checks, then destroys and a pending scene load.
        /// </summary>
        public static void Frame(Action input = null)
        {
            frameCount++;
            time += Time.deltaTime;
            bool started;
            do
            {
                started = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started) continue;
                    mb.started = started = true;
                    Send(mb, "Start");
                }
            } while (started);
            Mouse();
            if (input != null) Guard(input);
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Object.Alive(mb) && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            foreach (Call c in calls.ToArray())
            {
                if (time + Late < c.time) continue;
                calls.Remove(c);
                if (Object.Alive(c.owner)) Guard(() => Method(c.owner.GetType(), c.method).Invoke(c.owner, null));
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.dead) continue;
                if (!Object.Alive(r.owner) || !r.owner.gameObject.activeInHierarchy) { r.dead = true; continue; }
                if (frameCount >= r.frame && time + Late >= r.time) Step(r);
            }
            routines.RemoveAll(r => r.dead);
            // Trigger messages come after this frame's Updates and coroutines; in Unity they come
            // from the physics step, which runs before Update.
            Triggers();
            Destroys();
            LoadScene();
            Input.wasHeld = Input.mouseHeld;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray())
            {
                if (!Object.Alive(go) || !go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            }
            return list;
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Log(e); }
        }

        internal static void Log(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>A method found by name on the type or its bases, whatever its access.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Sends a message by name to a MonoBehaviour; an exception goes to standard error.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = Method(c.GetType(), message);
            if (m == null) return;
            Guard(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        private static void SendAll(GameObject go, string message, object arg = null)
        {
            foreach (Component c in go.components.ToArray()) Send(c, message, arg);
        }

        /// <summary>OnEnable to every MonoBehaviour now active under go, itself first.</summary>
        internal static void Enable(GameObject go)
        {
            if (!go.inScene || !go.activeInHierarchy) return;
            SendAll(go, "OnEnable");
            foreach (Transform child in go.transform.children.ToArray()) Enable(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        private static void Step(Routine r)
        {
            bool more = false;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { Log(e); }
            if (!more) { r.dead = true; return; }
            r.frame = frameCount + 1;
            // Only WaitForSeconds waits by time here; any other yielded value, a yielded Coroutine
            // included, resumes on the next frame, whereas Unity waits for a yielded Coroutine to
            // finish.
            r.time = r.it.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines) if (r.owner == owner) r.dead = true;
        }

        internal static void StopInactive()
        {
            foreach (Routine r in routines) if (!r.owner.gameObject.activeInHierarchy) r.dead = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float seconds)
        {
            calls.Add(new Call { owner = owner, method = method, time = time + seconds });
        }

        internal static void Load(string name) { pendingScene = name; }

        private static void Destroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    if (!Object.Alive(o)) continue;
                    if (o is GameObject go)
                    {
                        var all = new List<GameObject>();
                        Collect(go, all);
                        go.transform.parent?.children.Remove(go.transform);
                        foreach (GameObject g in all) Kill(g);
                        scene.RemoveAll(g => g.destroyed);
                        foreach (GameObject g in all) SendAll(g, "OnDestroy");
                    }
                    else if (o is Component c)
                    {
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                        Send(c, "OnDestroy");
                    }
                }
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, all);
        }

        private static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        /// <summary>
        /// The old scene is gone before its OnDestroy runs; then the new scene is built and its
        /// active objects get OnEnable.
        /// </summary>
        private static void LoadScene()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            GameObject[] old = scene.ToArray();
            foreach (GameObject go in old) Kill(go);
            scene.Clear();
            foreach (GameObject go in old) SendAll(go, "OnDestroy");
            routines.Clear();
            calls.Clear();
            touching.Clear();
            pressed.Clear();
            destroyQueue.Clear();
            building++;
            try { scenes(name); }
            finally { building--; }
            foreach (GameObject go in scene.ToArray()) if (go.transform.parent == null) Enable(go);
        }

        private static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in scene)
            {
                if (!Object.Alive(go) || !go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is Collider2D col && Object.Alive(c)) list.Add(col);
            }
            return list;
        }

        /// <summary>
        /// A pair is tested where one object has a Rigidbody2D and at least one collider is a
        /// trigger; Enter and Exit go to both objects when the overlap starts or ends.
        /// </summary>
        private static void Triggers()
        {
            List<Collider2D> cols = Colliders();
            var live = new HashSet<Collider2D>(cols);
            // A pair whose collider is gone or inactive is dropped without OnTriggerExit2D; Unity,
            // with its default Physics2D settings, sends the exit when a touching collider is
            // disabled or destroyed.
            touching.RemoveWhere(p => !live.Contains(p.Item1) || !live.Contains(p.Item2));
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    var key = a.id < b.id ? (a, b) : (b, a);
                    bool overlap = a.Overlaps(b), was = touching.Contains(key);
                    if (overlap == was) continue;
                    if (overlap) touching.Add(key); else touching.Remove(key);
                    string message = overlap ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                    SendAll(a.gameObject, message, b);
                    SendAll(b.gameObject, message, a);
                }
            }
        }

        /// <summary>
        /// A press sends OnMouseDown to the objects whose non-trigger collider holds the mouse's
        /// world point; the release sends OnMouseUp to the same objects.
        /// </summary>
        private static void Mouse()
        {
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Every object with a non-trigger collider under the point gets OnMouseDown here,
                // even when several overlap, while Unity sends it only to the one object its ray
                // hits.
                pressed = Colliders().Where(c => !c.isTrigger && c.Contains(point)).Select(c => c.gameObject).Distinct().ToList();
                foreach (GameObject go in pressed) SendAll(go, "OnMouseDown");
            }
            else if (Input.wasHeld && !Input.mouseHeld)
            {
                foreach (GameObject go in pressed) if (Object.Alive(go)) SendAll(go, "OnMouseUp");
                pressed.Clear();
            }
        }
    }
}
