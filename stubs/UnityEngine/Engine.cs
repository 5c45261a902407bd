// Stand-in for the Unity engine (not the engine): the frame loop, messages, coroutines and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool loaded;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
        }

        /// <summary>
        /// One frame of 0.02 s of game time: pending scene load, Start, the fixed step with the
        /// overlap test (not at timeScale 0), Update, coroutines whose wait is over, destroys.
        /// </summary>
        public static void Frame()
        {
            if (SceneManager.pending >= 0) Load();
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.started)) {
                b.started = true;
                Send(b, "Start");
            }
            if (Time.timeScale != 0) {
                foreach (MonoBehaviour b in Live<MonoBehaviour>()) Send(b, "FixedUpdate");
                Overlaps();
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) Send(b, "Update");
            foreach (Routine r in routines.ToArray()) {
                if (r.owner.destroyed || Time.now + 1e-4 >= r.until && !Step(r)) routines.Remove(r);
            }
            foreach (GameObject g in doomed.ToArray()) Kill(g);
            doomed.Clear();
            Time.now += Time.deltaTime;
        }

        static void Load()
        {
            foreach (GameObject g in objects.ToArray()) {
                if (!g.transform.up && !g.kept) Kill(g);
            }
            loaded = true;
            SceneManager.active = SceneManager.pending;
            SceneManager.pending = -1;
            int first = objects.Count;
            SceneManager.builders[SceneManager.active]();
            Awake(objects.Skip(first).ToList());
        }

        // The components of active scene objects, as they are now.
        internal static List<T> Live<T>()
        {
            return objects.Where(Active).SelectMany(g => g.components).OfType<T>().ToList();
        }

        // Two colliders whose centres come closer than the sum of their radii each get the other.
        static void Overlaps()
        {
            List<Collider2D> all = Live<Collider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++) {
                for (int j = i + 1; j < all.Count; j++) {
                    Vector3 d = all[i].transform.position - all[j].transform.position;
                    float r = all[i].radius + all[j].radius;
                    if (d.x * d.x + d.y * d.y >= r * r) continue;
                    now.Add((all[i], all[j]));
                    if (touching.Contains((all[i], all[j]))) continue;
                    Message(all[i].gameObject, all[j]);
                    Message(all[j].gameObject, all[i]);
                }
            }
            touching = now;
        }

        static void Message(GameObject g, Collider2D other)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, "OnTriggerEnter2D", other);
        }

        internal static void Awake(List<GameObject> made)
        {
            foreach (MonoBehaviour b in made.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) Send(b, "Awake");
        }

        internal static MethodInfo Method(object target, string name)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        static void Send(MonoBehaviour b, string name, params object[] args)
        {
            Method(b, name)?.Invoke(b, args.Length == 0 ? null : args);
        }

        // A coroutine runs at once up to its first yield, then each time its wait is over.
        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
        }

        static bool Step(Routine r)
        {
            if (!r.body.MoveNext()) return false;
            r.until = Time.now + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }

        internal static bool Active(GameObject g)
        {
            for (Transform t = g.transform; t; t = t.up) {
                if (!t.gameObject.activeSelf) return false;
            }
            return true;
        }

        internal static List<GameObject> Tree(GameObject g)
        {
            List<GameObject> all = new List<GameObject> { g };
            foreach (Transform child in g.transform.children) all.AddRange(Tree(child.gameObject));
            return all;
        }

        // Destroying an object takes its children with it.
        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            if (g.transform.up) g.transform.up.children.Remove(g.transform);
            foreach (GameObject o in Tree(g)) {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
        }

        // A clone has the name, tag, active flag, every component with its field values, and children.
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            copy.components.Clear();
            foreach (Component c in source.components) {
                Component k = copy.Add(c.Copy());
                if (k is MonoBehaviour b) b.started = false;
                if (k is Transform t) {
                    copy.transform = t;
                    t.children = new List<Transform>();
                    t.up = parent;
                    if (parent) parent.children.Add(t);
                }
            }
            foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform);
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The host registers here what makes each scene, by build index.</summary>
        public static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int pending = -1, active = -1;

        // Takes effect at the start of the next frame.
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }
        public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }
    }
}
