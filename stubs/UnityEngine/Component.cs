// Stand-in for the Unity engine's Component and MonoBehaviour, which can't be had here.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// The components of this object and of every active object below it.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            Below(transform).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.GetComponent<T>();
                if (component != null) return component;
            }
            return default;
        }

        private static IEnumerable<Transform> Below(Transform t) => new[] { t }.Concat(t.children.SelectMany(Below));
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>
        /// Calls the named method of this script, found on its class or its bases, after the given seconds.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
    }
}
