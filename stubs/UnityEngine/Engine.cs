// Stand-in for the Unity engine's player loop: lifecycle calls, frames on a simulated clock,
// coroutines, Instantiate copies, deferred destroys and scene loads. Plain C#, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace StandIns
{
    internal static class Engine
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
        internal static int s_PendingScene = -1;

        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
            go.m_InScene = true;
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
            go.m_InScene = false;
        }

        /// <summary>Every object in the scene, roots in creation order, parents before children.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                foreach (GameObject go in Subtree(root)) yield return go;
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (GameObject sub in Subtree(child.gameObject)) yield return sub;
            }
        }

        /// <summary>A method by name, public or not, declared on the type or a base type.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            return s_Methods[(type, name)] = found;
        }

        static void Call(Component c, string method)
        {
            MethodInfo m = FindMethod(c.GetType(), method);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                m.Invoke(c, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException?.ToString());
            }
        }

        static bool ShouldBeEnabled(Component c) => !c.m_Destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        /// <summary>Brings every component under go in line with its active state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (GameObject sub in Subtree(go).ToArray())
            {
                foreach (Component c in sub.m_Components.ToArray())
                {
                    if (c.m_Destroyed) continue;
                    bool active = sub.inScene && sub.activeInHierarchy;
                    if (active && !c.m_Awoken)
                    {
                        c.m_Awoken = true;
                        Call(c, "Awake");
                    }
                    bool enable = ShouldBeEnabled(c);
                    if (enable && !c.m_Enabled)
                    {
                        c.m_Enabled = true;
                        Call(c, "OnEnable");
                    }
                    else if (!enable && c.m_Enabled)
                    {
                        c.m_Enabled = false;
                        Call(c, "OnDisable");
                    }
                    if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        // ---------------- coroutines ----------------

        /// <summary>Runs a coroutine until it waits; a yielded IEnumerator runs nested at once.</summary>
        internal static void Advance(Coroutine co)
        {
            while (!co.m_Done && co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                    more = false;
                    co.m_Stack.Clear();
                }
                if (co.m_Done) return;
                if (!more)
                {
                    if (co.m_Stack.Count > 0) co.m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_WaitUntil = WaitFor(current);
                return;
            }
            co.m_Done = true;
            co.m_Owner.m_Coroutines.Remove(co);
        }

        static Func<bool> WaitFor(object instruction)
        {
            switch (instruction)
            {
                case WaitForSeconds w:
                    double at = Time.s_Time + w.m_Seconds - 1e-6;
                    return () => Time.s_Time >= at;
                case WaitForSecondsRealtime r:
                    double realAt = Time.s_RealTime + r.m_Seconds - 1e-6;
                    return () => Time.s_RealTime >= realAt;
                case Coroutine other:
                    return () => other.m_Done;
                default:
                    // Any other yielded value, null included, resumes in the next frame, so an
                    // instruction such as WaitForEndOfFrame, which Unity resumes at the end of the
                    // same frame, waits a whole frame here.
                    int frame = Time.frameCount;
                    return () => Time.frameCount > frame;
            }
        }

        // ---------------- frames ----------------

        /// <summary>One frame: pending Starts, Updates, coroutines, destroys, then a queued scene load.</summary>
        internal static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.s_Time += dt;
            Time.s_RealTime += dt;
            Time.s_LevelTime += dt;
            Time.frameCount++;

            Component[] comps = SceneObjects().SelectMany(go => go.m_Components).ToArray();
            foreach (Component c in comps)
            {
                if (c.m_Enabled && !c.m_Started && ShouldBeEnabled(c))
                {
                    c.m_Started = true;
                    Call(c, "Start");
                }
            }
            // Only Start and Update are called in a frame; there is no FixedUpdate or LateUpdate
            // phase as in Unity's player loop.
            foreach (Component c in comps)
            {
                if (c.m_Started && c.m_Enabled && ShouldBeEnabled(c)) Call(c, "Update");
            }
            foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour>())
            {
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                {
                    if (!co.m_Done && co.m_WaitUntil()) Advance(co);
                }
            }
            FlushDestroys();
            if (s_PendingScene >= 0)
            {
                int index = s_PendingScene;
                s_PendingScene = -1;
                LoadScene(index);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj && !s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component comp && !(comp is Transform))
            {
                if (comp.m_Enabled) { comp.m_Enabled = false; Call(comp, "OnDisable"); }
                if (comp.m_Awoken) Call(comp, "OnDestroy");
                comp.m_Destroyed = true;
                (comp as MonoBehaviour)?.StopAllCoroutines();
                comp.gameObject.m_Components.Remove(comp);
                return;
            }
            // A Transform passed to Destroy reaches this line and destroys its whole object,
            // whereas Unity refuses to destroy a Transform and logs an error.
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            GameObject[] all = Subtree(go).ToArray();
            Component[] comps = all.SelectMany(g => g.m_Components).ToArray();
            foreach (Component c in comps)
            {
                if (c.m_Enabled) { c.m_Enabled = false; Call(c, "OnDisable"); }
            }
            foreach (Component c in comps)
            {
                if (c.m_Awoken) Call(c, "OnDestroy");
                (c as MonoBehaviour)?.StopAllCoroutines();
                c.m_Destroyed = true;
            }
            foreach (GameObject g in all) g.m_Destroyed = true;
            if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            else RemoveRoot(go);
        }

        internal static void LoadScene(int index)
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                if (!root.m_DontDestroyOnLoad) DestroyNow(root);
            }
            Time.s_LevelTime = 0;
            // A build index never registered throws KeyNotFoundException here, after the old roots
            // are already destroyed; Unity logs an error instead.
            s_Scenes[index]();
            SceneManager.RaiseSceneLoaded(new Scene(index));
        }

        // ---------------- Instantiate ----------------

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is ScriptableObject so)
            {
                // The copy's name stays empty because name is not a serialized field, whereas
                // Unity names an instantiated copy after the original with (Clone) appended.
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneObject(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToArray())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            clone.transform.SetParent(parent);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            // Every copy, root included, keeps the source's name unchanged, while Unity appends
            // (Clone) to the instantiated root's name.
            var copy = new GameObject(source.name, false) { m_ActiveSelf = source.m_ActiveSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_Components.Skip(1))
            {
                map[c] = copy.AddComponentInternal((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CloneObject(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>Fields that Unity serializes: public or [SerializeField], not static, of a serializable type.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CloneValue(f.GetValue(from), map));
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; ++i) arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CloneValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            object copy = type.IsValueType ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }

    /// <summary>
    /// The host's part (not a Unity name): what the program that stands in for Unity's player uses
    /// to register scenes, build prefab assets, step frames and deliver pointer events.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        public static void RegisterScene(int buildIndex, Action build) => Engine.s_Scenes[buildIndex] = build;

        /// <summary>Calls every static [RuntimeInitializeOnLoadMethod(BeforeSceneLoad)] method of the assembly.</summary>
        public static void RunBeforeSceneLoadMethods(Assembly assembly)
        {
            foreach (MethodInfo m in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (attr != null && attr.loadType == RuntimeInitializeLoadType.BeforeSceneLoad) m.Invoke(null, null);
            }
        }

        /// <summary>A prefab asset root: it gets no lifecycle until an Instantiate copy of it is in the scene.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>A child object, made under its parent before any component is added.</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name, false);
            go.transform.SetParent(parent.transform);
            return go;
        }

        /// <summary>Puts a built root into the scene, which wakes it as a scene load would.</summary>
        public static void AddToScene(GameObject root) => root.transform.SetParent(null);

        public static void Step(float dt = FrameTime) => Engine.Step(dt);

        public static bool HasQuit => Application.s_Quit;

        /// <summary>Active scene objects in hierarchy order.</summary>
        public static IEnumerable<GameObject> SceneObjects() => Engine.SceneObjects().Where(go => go.activeInHierarchy);

        public static int Depth(GameObject go)
        {
            int depth = 0;
            for (Transform t = go.transform.parent; t != null; t = t.parent) ++depth;
            return depth;
        }
    }
}
