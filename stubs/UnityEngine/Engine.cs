// Stand-in for Unity's player loop (UnityEngine): the scene's roots, messages sent by reflection,
// coroutines, the frame order, cloning for Instantiate and the end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        /// <summary>The root objects of the scene, in order.</summary>
        public static IEnumerable<GameObject> Roots => roots.Where(g => !g.isAsset && !g.destroyed).ToList();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static bool cloning;
        internal static int frame;
        internal static Action tweens;
        internal static Action afterFrame;

        /// <summary>Every game object of the scene, parents before children.</summary>
        internal static IEnumerable<GameObject> SceneObjects() => Roots.SelectMany(Tree);

        /// <summary>The object and all below it, parents before children.</summary>
        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        static List<MonoBehaviour> Behaviours() =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Prints a message, as Unity's console shows it.</summary>
        public static void Log(string text) => Console.WriteLine(text);

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the most derived method of that name with no parameters, private ones too.</summary>
        internal static object Send(Object target, string message)
        {
            if (!messages.TryGetValue((target.GetType(), message), out MethodInfo m))
            {
                for (Type t = target.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(target.GetType(), message)] = m;
            }
            return m == null ? null : Guard(() => m.Invoke(target, null));
        }

        /// <summary>Runs game code as Unity does: an exception is logged and the loop goes on.</summary>
        internal static object Guard(Func<object> call)
        {
            try { return call(); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Log("exception: " + inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
                return null;
            }
        }

        internal static void AwakeTree(GameObject root)
        {
            if (!root.inScene || !root.activeInHierarchy) return;
            foreach (GameObject g in Tree(root).Where(g => g.activeInHierarchy).ToList())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken && !b.destroyed)
                    {
                        b.awoken = true;
                        // Only Awake is sent here. Unity also sends OnEnable right after Awake,
                        // and this loop never does.
                        Send(b, "Awake");
                    }
        }

        internal static void StopCoroutinesIn(GameObject root)
        {
            foreach (GameObject g in Tree(root))
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>())
                    b.StopAllCoroutines();
        }

        /// <summary>Runs a coroutine until its next yield and records what it waits for.</summary>
        internal static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more = (bool)(Guard(() => top.MoveNext()) ?? false);
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        c.owner.coroutines.Remove(c);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.frame = frame;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        /// <summary>Whether a coroutine's wait is over; null and anything else wait for the next frame.</summary>
        static bool Ready(Coroutine c) => c.waitFor switch
        {
            WaitForSeconds _ => Time.time >= c.until,
            WWW www => www.isDone,
            Coroutine other => other.done,
            WaitForEndOfFrame _ => false,
            _ => c.frame < frame,
        };

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Behaviours().SelectMany(b => b.coroutines).ToList())
                if (!c.done && (endOfFrame ? c.waitFor is WaitForEndOfFrame : Ready(c)))
                    Step(c);
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Frame(float step)
        {
            frame++;
            if (WWW.pending > 0) Thread.Sleep(TimeSpan.FromSeconds(step));
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours())
                if (b.isActiveAndEnabled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            // Here FixedUpdate is sent once per frame, after Update, and LateUpdate is never sent.
            // Unity runs FixedUpdate before Update, at a fixed step, zero or more times per frame,
            // and sends LateUpdate after Update.
            foreach (string message in new[] { "Update", "FixedUpdate" })
                foreach (MonoBehaviour b in Behaviours())
                    if (b.isActiveAndEnabled && b.started && !b.destroyed) Send(b, message);
            RunCoroutines(false);
            tweens?.Invoke();
            foreach (MonoBehaviour b in Behaviours())
                if (b.isActiveAndEnabled && !b.destroyed) Send(b, "OnGUI");
            RunCoroutines(true);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.touches.Clear();
            Action after = afterFrame;
            afterFrame = null;
            after?.Invoke();
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c && !(o is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                return;
            }
            GameObject g = o as GameObject ?? ((Component)o).gameObject;
            StopCoroutinesIn(g);
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            roots.Remove(g);
            foreach (GameObject d in Tree(g))
            {
                d.destroyed = true;
                d.components.ForEach(x => x.destroyed = true);
            }
        }

        /// <summary>
        /// Instantiate: clones the hierarchy component by component, copying serialized fields and
        /// pointing references inside the hierarchy at their clones.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            cloning = true;
            GameObject copy;
            try { copy = CloneTree(source, map); }
            finally { cloning = false; }
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            if (parent == null)
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
                roots.Add(copy);
            }
            else
            {
                copy.transform.m_Parent = parent;
                parent.children.Add(copy.transform);
            }
            AwakeTree(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name) { active = source.active, tag = source.tag };
            copy.components.Clear();
            map[source] = copy;
            foreach (Component c in source.components)
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = t.Assembly == typeof(Engine).Assembly;
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) || !Serialized(f.FieldType))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static bool Serialized(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)
            || (t.IsArray && Serialized(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]))
            || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t));

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object clone) ? clone : o;
                case string _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
                case Events.UnityEventBase e: return e.Copy(x => (Object)CopyValue(x, map));
            }
            if (value.GetType().IsValueType) return value;
            object result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map);
            return result;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time;
    }
}
