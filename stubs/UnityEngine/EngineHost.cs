// Stand-in for the Unity engine: the host's side of it. It holds the scene, plays frames, copies
// objects as Instantiate does and makes blank placeholder prefabs, since scenes and prefabs are
// engine assets that are not written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();

        public static int frameCount { get; private set; }

        /// <summary>
        /// Plays one frame for the behaviours that are live when it begins, so what is added
        /// during the frame starts on the next one.
        /// </summary>
        public static void PlayFrame()
        {
            frameCount++;
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && IsLive(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Each of these runs once per frame and LateUpdate is never called, whereas Unity
            // calls FixedUpdate on its fixed timestep, zero or more times a frame, and calls
            // LateUpdate after Update.
            foreach (var method in new[] { "FixedUpdate", "Update", "OnGUI" })
                foreach (var behaviour in behaviours.Where(b => b.started && IsLive(b)))
                    Call(behaviour, method);
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Remove(obj);
            }
        }

        /// <summary>
        /// Empties the scene and the assets, for tests.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            destroyQueue.Clear();
            Resources.Clear();
        }

        /// <summary>
        /// An inactive object holding connector T, with an empty child holding the component for
        /// each of its public fields of a component or GameObject type.
        /// </summary>
        public static T MakePlaceholderPrefab<T>() where T : Component
        {
            var prefab = new GameObject(typeof(T).Name);
            prefab.SetActive(false);
            var connector = prefab.AddComponent<T>();
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(field.FieldType))
                    continue;
                var child = new GameObject(field.Name);
                child.transform.SetParent(prefab.transform, false);
                if (field.FieldType == typeof(GameObject))
                    field.SetValue(connector, child);
                else if (typeof(Transform).IsAssignableFrom(field.FieldType))
                    field.SetValue(connector, child.transform);
                else
                    field.SetValue(connector, child.AddComponent(field.FieldType));
            }
            return connector;
        }

        internal static T Find<T>() where T : Object
        {
            return objects.Where(o => o.activeInHierarchy && !o.destroyed).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour && !component.awoken)
            {
                component.awoken = true;
                Call(component, "Awake");
            }
        }

        internal static void AwakeTree(GameObject obj)
        {
            if (!obj.activeInHierarchy)
                return;
            foreach (var component in obj.components.ToList())
                Awake(component);
            foreach (var child in obj.transform.Cast<Transform>().ToList())
                AwakeTree(child.gameObject);
        }

        internal static void MarkDestroyed(Object obj)
        {
            if (obj is GameObject gameObject)
                MarkTree(gameObject);
            else
                ((Component)obj).destroyed = true;
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        private static void MarkTree(GameObject obj)
        {
            obj.destroyed = true;
            foreach (Transform child in obj.transform)
                MarkTree(child.gameObject);
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.destroyed && !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        private static void Remove(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component.awoken)
                    Call(component, "OnDestroy");
                return;
            }
            var gameObject = (GameObject)obj;
            if (!objects.Contains(gameObject))
                return;
            foreach (var child in gameObject.transform.Cast<Transform>().ToList())
                Remove(child.gameObject);
            foreach (var each in gameObject.components.Where(c => c.awoken))
                Call(each, "OnDestroy");
            gameObject.transform.SetParent(null, false);
            objects.Remove(gameObject);
        }

        private static void Call(Component component, string method)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var info = type.GetMethod(method, flags, null, Type.EmptyTypes, null);
                if (info != null)
                {
                    // A Start that returns IEnumerator only builds its iterator here, so its body
                    // never runs, whereas Unity runs such a Start as a coroutine.
                    info.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the whole tree of the original: every component is built anew and gets the
        /// original's public fields, with references into the tree pointed at the copies. Delegates,
        /// dictionaries and events are not copied.
        /// </summary>
        internal static Object Copy(Object original)
        {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(root, null, map);
            // Only public, writable fields are copied and UnityEvent fields are skipped, whereas
            // Unity's Instantiate also copies private fields marked SerializeField and a
            // UnityEvent's persistent listeners.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (!field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                        && !typeof(IDictionary).IsAssignableFrom(field.FieldType) && !typeof(UnityEvent).IsAssignableFrom(field.FieldType))
                        field.SetValue(pair.Value, Map(field.GetValue(pair.Key), map));
            copy.SetActive(root.activeSelf);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // Every copy keeps its source's name, whereas Unity's Instantiate appends "(Clone)" to
            // the root's name.
            var copy = new GameObject(source.name);
            copy.SetActive(parent != null && source.activeSelf);
            copy.transform.SetParent(parent, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
                map[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object reference)
                return map.TryGetValue(reference, out var mapped) ? mapped : value;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }
    }
}
