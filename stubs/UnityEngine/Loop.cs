// Stand-in for the Unity engine: the player loop, messages, instantiation and scene loads (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.AI;

namespace UnityEngine
{
    internal static class Loop
    {
        internal const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        internal static int frame;
        internal static double time;
        static double fixedTime;

        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.live).SelectMany(o => o.components).OfType<T>().ToList();

        static bool Ready(Component c) => c.awoken && !c.destroyed && c.gameObject.live && (!(c is Behaviour b) || b.enabled);

        internal static void Frame()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            Input.NextFrame();
            foreach (var c in Live<MonoBehaviour>())
                if (Ready(c) && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            for (fixedTime += Time.deltaTime; fixedTime >= FrameTime - 1e-6; fixedTime -= FrameTime)
            {
                // FixedUpdate runs while Time.time already holds this frame's time; in Unity,
                // Time.time read inside FixedUpdate gives the fixed-step time instead.
                SendAll("FixedUpdate");
                Physics.Step(FrameTime);
            }
            SendAll("Update");
            foreach (var agent in Live<NavMeshAgent>())
                if (agent.enabled)
                    agent.Walk();
            foreach (var co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
                else if (frame >= co.resumeFrame && time >= co.resumeAt - 1e-5)
                    Step(co);
            }
            coroutines.RemoveAll(co => co.done);
            while (destroyQueue.Count > 0)
            {
                var due = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in due)
                    if (!obj.destroyed)
                        Remove(obj);
            }
            if (SceneManagement.SceneManager.toLoad != null)
            {
                foreach (var obj in objects.ToArray())
                    if (!obj.destroyed)
                        Remove(obj);
                SceneManagement.SceneManager.Build();
            }
        }

        static void SendAll(string message)
        {
            foreach (var c in Live<MonoBehaviour>())
                if (Ready(c) && c.started)
                    Send(c, message);
        }

        internal static void SendAll(GameObject target, string message, params object[] args)
        {
            foreach (var c in target.components.OfType<MonoBehaviour>().ToArray())
                if (Ready(c))
                    Send(c, message, args);
        }

        /// <summary>
        /// Calls the message by name, public or private, in the component's class or a base class; an
        /// IEnumerator it returns runs as a coroutine, and an exception is printed.
        /// </summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                messages[(type, message)] = method;
            }
            if (method == null)
                return;
            try
            {
                if (method.Invoke(c, method.GetParameters().Length == 0 ? null : args) is IEnumerator routine)
                    StartCoroutine(c, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Awake(Component c)
        {
            c.awoken = true;
            if (c is MonoBehaviour)
                Send(c, "Awake");
        }

        /// <summary>
        /// Awake for the components of the object and its children that are live and not awoken yet.
        /// </summary>
        internal static void Wake(GameObject target)
        {
            WakeOwn(target);
            foreach (var child in target.transform.children.ToArray())
                Wake(child.gameObject);
        }

        /// <summary>
        /// Awake for every live object's components, in the order the objects were made.
        /// </summary>
        internal static void WakeAll()
        {
            foreach (var obj in objects.ToArray())
                WakeOwn(obj);
        }

        static void WakeOwn(GameObject target)
        {
            foreach (var c in target.components.ToArray())
                if (!c.awoken && target.live)
                    Awake(c);
        }

        internal static Coroutine StartCoroutine(Component owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                co.done = !co.routine.MoveNext();
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
            }
            co.resumeFrame = frame + 1;
            co.resumeAt = co.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        static void Remove(Object obj)
        {
            if (obj is GameObject target)
            {
                foreach (var child in target.transform.children.ToArray())
                    Remove(child.gameObject);
                foreach (var c in target.components)
                    Remove(c);
                target.transform.parent?.children.Remove(target.transform);
                objects.Remove(target);
            }
            else if (obj is MonoBehaviour c && c.awoken)
                Send(c, "OnDestroy");
            obj.destroyed = true;
        }

        /// <summary>
        /// New List and UnityEvent fields are never null, as Unity's serializer leaves them.
        /// </summary>
        internal static void FillFields(Component c)
        {
            // Only List and UnityEvent fields are filled; Unity's serializer also gives null
            // serialized arrays and serializable class fields new values.
            foreach (var field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (field.GetValue(c) == null && (field.FieldType == typeof(UnityEvent) || field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    field.SetValue(c, Activator.CreateInstance(field.FieldType));
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion rotation, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent)
                copy.transform.parent = parent;
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            if (!building)
                Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
                if (!(c is Transform))
                    map[c] = copy.AddComponent(c.GetType(), false);
            foreach (var child in source.transform.children)
                Copy(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>
        /// Public fields are copied; references into the original's hierarchy point at the copy's part, and
        /// events stay the copy's own.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            object Map(object value) => value is Object obj && map.TryGetValue(obj, out Object mapped) ? mapped : value;
            foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(from);
                // Only public fields are copied here; Unity's Instantiate also copies private
                // fields marked SerializeField and the persistent listeners of UnityEvents.
                if (field.IsInitOnly || value is UnityEvent)
                    continue;
                // Only a field of a generic list type gets a new list; an array field keeps the
                // original's array, while Unity's Instantiate gives the copy its own serialized
                // arrays.
                if (value is IList list && field.FieldType.IsGenericType)
                {
                    var copy = (IList)Activator.CreateInstance(field.FieldType);
                    foreach (var item in list)
                        copy.Add(Map(item));
                    value = copy;
                }
                field.SetValue(to, Map(value));
            }
        }
    }
}
