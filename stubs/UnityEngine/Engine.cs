// Stand-in for the engine's player loop, driven by the host: the object registry, the script
// lifecycle called by reflection, coroutines, Invoke, destruction at the end of the frame, scene
// loads through host-registered builders, serialized defaults and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        class InvokeEntry { public MonoBehaviour target; public string method; public float at, repeat; }
        class DestroyEntry { public Object target; public float at; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<DestroyEntry> destroys = new List<DestroyEntry>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly object NextFrame = new object();
        static int building;
        static float fixedAccumulator;
        internal static string pendingScene;

        // Exceptions thrown by the game's scripts; the engine logs them and goes on, as the real one does.
        public static readonly List<Exception> Errors = new List<Exception>();

        // Stand-ins elsewhere (FMOD, Steam) hook their own reset here.
        public static event Action Resetting;

        public static void Reset()
        {
            // Everything is unloaded as a scene is, so the scripts' OnDisable and OnDestroy let go of it.
            building = 0;
            Unload(true);
            builders.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Errors.Clear();
            Debug.Lines.Clear();
            fixedAccumulator = 0f;
            pendingScene = null;
            SceneManager.RaiseUnloaded(SceneManager.active);
            SceneManager.active = new Scene("");
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            // Every reset seeds the same value, so random sequences repeat from run to run,
            // whereas Unity seeds its generator differently at each start.
            Random.InitState(12345);
            Physics.Reset();
            Application.quitRequested = false;
            Application.openedURL = null;
            // Fixed to English here; Unity reports the language of the operating system.
            Application.systemLanguage = SystemLanguage.English;
            Application.targetFrameRate = -1;
            if (Resetting != null) Resetting();
        }

        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

        // Creates objects as a scene load does: every Awake and OnEnable runs after the builder has set
        // the serialized fields.
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0)
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parentInternal == null && !go.destroyed) RefreshActivation(go);
        }

        // A prefab: an object kept out of the scene, to be cloned with Instantiate.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        // Loads a scene at once (the game's own loads wait for the end of the frame).
        public static void LoadScene(string name)
        {
            pendingScene = null;
            Scene old = SceneManager.active;
            Unload(false);
            SceneManager.RaiseUnloaded(old);
            SceneManager.active = new Scene(name);
            Time.timeSinceLevelLoad = 0f;
            if (builders.TryGetValue(name, out Action builder)) Build(builder);
        }

        // Destroys every root object (and the host's prefabs too, when asked) with their callbacks.
        static void Unload(bool assets)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && (assets || !go.isAsset) && go.transform.parentInternal == null) DestroyNow(go);
            objects.RemoveAll(go => go.destroyed);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics.FixedStep();
                }
                finally { Time.inFixedStep = false; }
                ResumeCoroutines(typeof(WaitForFixedUpdate));
            }
            RunStarts();
            CallAll("Update");
            ResumeCoroutines(null);
            RunInvokes();
            CallAll("LateUpdate");
            KeyCode key = Input.KeyDown();
            Event.current = new Event { isKey = key != KeyCode.None, keyCode = key };
            // OnGUI runs once per frame with a keyboard-only Event; Unity calls it several times a
            // frame, for layout, repaint and each input event.
            CallAll("OnGUI");
            ResumeCoroutines(typeof(WaitForEndOfFrame));
            RunDestroys();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        public static List<T> All<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in LiveObjects())
            {
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components)
                    if (!c.destroyed && c is T t && (includeInactive || active && (!(c is Behaviour b) || b.enabled))) list.Add(t);
            }
            return list;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.IsAsset) yield return go;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void RefreshActivation(GameObject go)
        {
            if (building > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshActivation(child.gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (building > 0 || c.destroyed || c is Transform) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed) return;
                active = c.gameObject.activeInHierarchy;
            }
            bool run = active && (!(c is Behaviour b) || b.enabled);
            if (run == c.running) return;
            c.running = run;
            if (!active && c is MonoBehaviour mb) StopCoroutines(mb, co => true);
            Call(c, run ? "OnEnable" : "OnDisable");
        }

        static void RunStarts()
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c.running && !c.started && !c.destroyed)
                    {
                        c.started = true;
                        Call(c, "Start");
                    }
        }

        static void CallAll(string method)
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c.running && c.started && !c.destroyed) Call(c, method);
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        static void Call(Component c, string method)
        {
            MethodInfo m = FindMethod(c.GetType(), method, 0);
            if (m != null) Invoke(c, m, null);
        }

        internal static void CallMessage(Component c, string method, object value)
        {
            MethodInfo m = (value != null ? FindMethod(c.GetType(), method, 1) : null) ?? FindMethod(c.GetType(), method, 0);
            if (m == null) return;
            if (m.GetParameters().Length == 1 && value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return;
            Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
        }

        static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                // Any message whose method returns an IEnumerator is run as a coroutine here,
                // Awake, Update and Invoke targets included; Unity does this for Start but does
                // not run Awake or Update as coroutines.
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, m.Name);
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && match(co)) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack[co.stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; break; }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    co.stack.Add(nested);
                    continue;
                }
                co.waitingOn = current ?? NextFrame;
                co.resumeAt = current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                co.startedFrame = Time.frameCount;
                break;
            }
        }

        // Resumes the coroutines whose wait ends in this phase: after a fixed step, after Update
        // (phase null) or at the end of the frame.
        static void ResumeCoroutines(Type phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                object w = co.waitingOn;
                bool ready;
                if (phase != null) ready = w != null && w.GetType() == phase;
                else if (w == NextFrame) ready = co.startedFrame < Time.frameCount;
                else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt - 1e-5f;
                else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
                else if (w is Coroutine other) ready = other.done;
                else ready = !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame) && co.startedFrame < Time.frameCount;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // Invoke by name

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Exists(e => e.target == (object)target && e.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.target.destroyed) { invokes.Remove(e); continue; }
                if (Time.time < e.at - 1e-5f) continue;
                if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
                MethodInfo m = FindMethod(e.target.GetType(), e.method, 0);
                if (m != null) Invoke(e.target, m, null);
                else Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // Destruction

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroys.Add(new DestroyEntry { target = obj, at = Time.time + delay });
        }

        static void RunDestroys()
        {
            foreach (DestroyEntry e in destroys.ToArray())
            {
                if (Time.time < e.at - 1e-5f) continue;
                destroys.Remove(e);
                if (e.target.destroyed) continue;
                if (e.target is GameObject go) DestroyNow(go);
                else if (e.target is Transform) Debug.LogError("Destroying the transform component is not permitted.");
                else if (e.target is Component c) { DestroyComponent(c); c.gameObject.RemoveComponent(c); }
                else e.target.destroyed = true;
            }
            objects.RemoveAll(go => go.destroyed);
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            if (go.transform.parentInternal != null) go.transform.parentInternal.children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.running)
            {
                c.running = false;
                if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
                Call(c, "OnDisable");
            }
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour m) { StopCoroutines(m, co => true); CancelInvoke(m, null); }
        }

        // Serialized fields

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool IsScriptType(Type t)
        {
            string a = t.Assembly.GetName().Name;
            return a != "UnityEngine" && a != "FMOD" && a != "Steamworks";
        }

        // Fills the serialized fields the engine's loader never leaves null: strings, arrays, lists and
        // [Serializable] classes (events, curves, gradients included).
        internal static void FillSerializedDefaults(object obj) { Fill(obj, 0); }

        static void Fill(object obj, int depth)
        {
            // Filling stops here, so a serializable class nested five levels below the script is
            // still created but its own fields stay null; Unity's serializer goes ten levels deep.
            if (depth > 4) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!IsSerialized(f) || f.FieldType.IsValueType || f.GetValue(obj) != null) continue;
                object value = DefaultFor(f.FieldType, depth);
                if (value != null) f.SetValue(obj, value);
            }
        }

        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return null;
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            object value = Activator.CreateInstance(t, true);
            Fill(value, depth + 1);
            return value;
        }

        // Instantiate

        internal static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                // MemberwiseClone leaves the copy sharing the original's arrays, lists and nested
                // objects and runs none of its callbacks; Unity's Instantiate gives a
                // ScriptableObject its own copy of the serialized data and calls its Awake and
                // OnEnable.
                ScriptableObject copy = (ScriptableObject)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(so, null);
                copy.name = so.name + "(Clone)";
                return (T)(Object)copy;
            }
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);

            Transform rt = root.transform;
            if (parent != null) rt.SetParent(parent, false);
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            else if (worldSpace || parent == null) { rt.position = source.transform.position; rt.rotation = source.transform.rotation; }
            root.isAsset = false;
            RefreshActivation(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.isAsset = true;
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            // Only anchoredPosition and sizeDelta are carried over from a RectTransform; Unity's
            // Instantiate also copies its anchors, pivot and the rest of its layout.
            if (source.transform is RectTransform srt)
            {
                RectTransform rt = go.AddComponent<RectTransform>();
                rt.anchoredPosition = srt.anchoredPosition;
                rt.sizeDelta = srt.sizeDelta;
            }
            Transform t = go.transform, st = source.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
                cc.isAsset = false;
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            foreach (FieldInfo f in Fields(from.GetType()))
                if (!f.IsStatic && (IsSerialized(f) || !IsScriptType(f.DeclaringType)))
                    f.SetValue(to, CopyValue(f.GetValue(from), map, !IsScriptType(f.DeclaringType)));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool shallow)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            // A listener on an object of the copied tree calls that object's copy.
            if (value is Delegate d) return d.Target is Object target && map.TryGetValue(target, out Object to) ? Delegate.CreateDelegate(t, to, d.Method) : value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, shallow), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, shallow));
                return list;
            }
            if (shallow || !t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return value;
            object result = Activator.CreateInstance(t, true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
