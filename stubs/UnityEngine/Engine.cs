// Stand-in for the Unity engine's own part, which can't be had here: the scene, the editor's setting
// of serialized fields, the input axes and the frame loop with its messages. Tests and the example
// build their scene through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour script, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static double time;
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static HashSet<(SphereCollider, SphereCollider)> overlaps = new HashSet<(SphereCollider, SphereCollider)>();

        /// <summary>
        /// Destroys every object, with the pending Invokes, overlaps and held axes.
        /// </summary>
        public static void NewScene()
        {
            foreach (var gameObject in objects.ToArray()) Object.DestroyObject(gameObject);
            invokes.Clear();
            overlaps.Clear();
            axes.Clear();
        }

        /// <summary>
        /// Sets a public or [SerializeField] field by name, as the editor does.
        /// </summary>
        public static void Set(Object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Declared);
                if (info != null && (info.IsPublic || info.IsDefined(typeof(SerializeField))))
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException("No serialized field " + field + " on " + target.GetType().Name);
        }

        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static float GetAxis(string name) => name != null && axes.TryGetValue(name, out var value) ? value : 0f;

        /// <summary>
        /// One frame: Awake of new scripts, Start, Update, the Invokes that fall due, then the trigger
        /// messages of sphere colliders that began or stopped overlapping.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            var scripts = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (var script in scripts) Send(script, "Update");
            foreach (var call in invokes.Where(c => c.due <= time + 1e-6).ToList())
            {
                invokes.Remove(call);
                Send(call.script, call.method);
            }

            var colliders = Object.FindObjectsOfType<SphereCollider>();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        now.Add((a, b));
                }
            }
            foreach (var pair in now.Except(overlaps)) Touch(pair, "OnTriggerEnter");
            foreach (var pair in overlaps.Except(now)) Touch(pair, "OnTriggerExit");
            overlaps = now;
        }

        private static void Touch((SphereCollider a, SphereCollider b) pair, string message)
        {
            foreach (var script in pair.a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(script, message, pair.b);
            foreach (var script in pair.b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(script, message, pair.a);
        }

        /// <summary>
        /// Calls a message by name, private or not, declared on the script's class or its bases.
        /// </summary>
        private static void Send(MonoBehaviour script, string message, params object[] args)
        {
            if (script == null || !script.gameObject.activeInHierarchy) return;
            for (var type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, Declared);
                if (method != null)
                {
                    method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
                    return;
                }
            }
        }
    }
}
