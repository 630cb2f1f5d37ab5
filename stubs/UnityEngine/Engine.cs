// Stand-in for the Unity engine's player loop, not Unity itself. Engine is the host's side of the
// stand-in: it registers the scene builders that Application.LoadLevel runs, runs frames (Awake,
// OnEnable, Start, FixedUpdate + physics, Update, Invoke, coroutines, LateUpdate, OnGUI, then
// Destroy and scene loads at the end of the frame), finds messages by name and copies objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Unscaled seconds a frame lasts.</summary>
        public static float FrameTime = 1f / 60f;
        /// <summary>Exceptions thrown by the game's messages; as in Unity they are logged and the frame goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Addresses that Application.OpenURL opened.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;
        public static int FrameCount;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        static bool loading;
        static float fixedAccumulator;

        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        public static void RegisterScene(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        /// <summary>Makes a template object, as a prefab asset is: outside the scene, never run, copied by Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            go.activeSelfValue = false;
            return go;
        }

        public static void SetLayerName(int layer, string layerName)
        {
            LayerMask.names[layer] = layerName;
        }

        /// <summary>Loads a scene at once (the player's first scene).</summary>
        public static void LoadScene(string sceneName)
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTransform == null && !go.keptOnLoad && !go.isPrefab)
                    DestroyNow(go);
            objects.RemoveAll(g => g.destroyed || Root(g).isPrefab);
            Application.loadedLevelName = sceneName;
            Action build;
            if (!scenes.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    Awaken(go);
        }

        /// <summary>Everything gone, as at a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTransform == null)
                    DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Errors.Clear();
            OpenedUrls.Clear();
            pendingScene = null;
            QuitRequested = false;
            FrameCount = 0;
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Social.Reset();
            AudioListener.pause = false;
            QualitySettings.SetQualityLevel(0);
            Application.loadedLevelName = "";
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
                Frame();
        }

        public static void Frame()
        {
            FrameCount++;
            float dt = FrameTime * Time.timeScale;
            Time.time += dt;

            foreach (Behaviour b in Running())
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }

            fixedAccumulator += dt;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.timeScale > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;

            SendAll("Update");
            RunInvokes();
            RunCoroutines();
            SendAll("LateUpdate");
            SendAll("OnGUI");

            for (int i = destroys.Count - 1; i >= 0; i--)
                if (destroys[i].Value <= Time.time)
                {
                    Object obj = destroys[i].Key;
                    destroys.RemoveAt(i);
                    DestroyNow(obj);
                }
            objects.RemoveAll(g => g.destroyed);

            if (pendingScene != null)
                LoadScene(pendingScene);
        }

        internal static void RequestLoad(string sceneName)
        {
            pendingScene = sceneName;
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.ToArray();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        static GameObject Root(GameObject go)
        {
            return go.transform.root.gameObject;
        }

        static IEnumerable<Behaviour> Running()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && b.enabled && b.awoken && !b.destroyed && go.activeInHierarchy)
                        yield return b;
            }
        }

        static void SendAll(string message)
        {
            foreach (Behaviour b in Running())
                if (b.started)
                    Send(b, message);
        }

        static MethodInfo Find(Type type, string message, int arguments)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, message, arguments), out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == message && m.GetParameters().Length == arguments && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
            methods[(type, message, arguments)] = found;
            return found;
        }

        /// <summary>Calls a message on a component by name, as Unity does, with its argument where the
        /// method takes one; exceptions are logged, not thrown.</summary>
        internal static void Send(Component c, string message, object arg = null, bool hasArg = false)
        {
            MethodInfo m = (hasArg ? Find(c.GetType(), message, 1) : null) ?? Find(c.GetType(), message, 0);
            if (m == null)
                return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + c.GetType().Name + "." + message + "\n" + e.InnerException.StackTrace);
            }
        }

        /// <summary>Sends a message to every running component of an object.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.enabled && b.awoken && !b.destroyed)
                    Send(b, message, arg, true);
        }

        static void Awaken(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                Activate(c);
        }

        static void Activate(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.enableSent && !b.destroyed)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!loading && c.gameObject.activeInHierarchy)
                Activate(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Activate(b);
            else
                Deactivate(b);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!loading)
                Propagate(go.transform, nowActive);
        }

        static void Propagate(Transform t, bool nowActive)
        {
            foreach (Component c in t.gameObject.components.ToArray())
            {
                if (nowActive)
                    Activate(c);
                else
                    Deactivate(c);
            }
            if (!nowActive)
                coroutines.RemoveAll(r => r.owner.gameObject == t.gameObject);
            foreach (Transform child in t.children.ToArray())
                if (child.gameObject.activeSelf)
                    Propagate(child, nowActive);
        }

        static List<Transform> Subtree(Transform root)
        {
            List<Transform> all = new List<Transform> { root };
            for (int i = 0; i < all.Count; i++)
                all.AddRange(all[i].children);
            return all;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj)
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                List<Transform> tree = Subtree(go.transform);
                foreach (Transform t in tree)
                    foreach (Component comp in t.gameObject.components.ToArray())
                    {
                        Deactivate(comp);
                        if (comp.awoken)
                            Send(comp, "OnDestroy");
                    }
                foreach (Transform t in tree)
                {
                    foreach (Component comp in t.gameObject.components)
                    {
                        comp.destroyed = true;
                        coroutines.RemoveAll(r => r.owner == comp);
                        invokes.RemoveAll(i => i.Owner == comp);
                    }
                    t.gameObject.destroyed = true;
                }
                if (go.transform.parentTransform != null)
                    go.transform.parentTransform.children.Remove(go.transform);
                return;
            }
            obj.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { Owner = owner, Method = method, At = Time.time + delay });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
                if (i.At <= Time.time && invokes.Remove(i) && i.Owner)
                    Send(i.Owner, i.Method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = FrameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine of " + c.owner.GetType().Name + "\n" + e.StackTrace);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = wait != null ? Time.time + wait.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.steppedFrame == FrameCount || !c.owner || !c.owner.gameObject.activeInHierarchy)
                    continue;
                if (c.resumeAt > Time.time)
                    continue;
                Step(c);
            }
        }

        /// <summary>Instantiate of a GameObject: a deep copy of its tree, as Unity copies serialized fields;
        /// references inside the tree point at the copies.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            if (source.isPrefab)
                copy.activeSelfValue = true;
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            if (!loading)
                foreach (Transform t in Subtree(copy.transform))
                    if (t.gameObject.activeInHierarchy)
                        Awaken(t.gameObject);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            objects.Add(copy);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = copy;
                copy.components.Add(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    object value;
                    if (CopyValue(f.GetValue(from), map, out value))
                        f.SetValue(to, value);
                }
        }

        static bool CopyValue(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType)
                return true;
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                copy = mapped;
                return true;
            }
            if (value is Object)
                return true;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = newArray;
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    CopyValue(array.GetValue(i), map, out element);
                    newArray.SetValue(element, i);
                }
                copy = newArray;
                return true;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList newList = (IList)Activator.CreateInstance(type);
                map[value] = newList;
                foreach (object element in list)
                {
                    object elementCopy;
                    CopyValue(element, map, out elementCopy);
                    newList.Add(elementCopy);
                }
                copy = newList;
                return true;
            }
            if (value is IDictionary dictionary)
            {
                IDictionary newDictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    object entryCopy;
                    CopyValue(entry.Value, map, out entryCopy);
                    newDictionary[entry.Key] = entryCopy;
                }
                copy = newDictionary;
                return true;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || value is Delegate)
                return false;
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = instance;
            CopyFields(value, instance, type, map);
            copy = instance;
            return true;
        }
    }
}
