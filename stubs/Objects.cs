// Stand-in for the Unity engine: its objects and components, their life, coroutines and the frame
// loop, driven by the start and the tests through Engine. Unity itself can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// No equality operator is defined, so a destroyed object does not compare equal to null here,
    /// as it does in Unity.
    /// </summary>
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Only a GameObject can be destroyed here; a component throws InvalidCastException,
            // where Unity removes just that component.
            Engine.pending.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Of the component types, only RectTransform is taken, as the object's transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            Engine.Deserialize(component);
            components.Add(component);
            if (activeInHierarchy)
                Engine.Enable(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)components.Find(component => component is T);

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
                Engine.Walk(this, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    /// <summary>
    /// There is no enabled flag, so a behaviour runs whenever its object is active; Unity also
    /// needs the behaviour itself to be enabled.
    /// </summary>
    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() => coroutines.Clear();

        internal void Resume()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine) && coroutine.Ready())
                    Step(coroutine);
        }

        private void Step(Coroutine coroutine)
        {
            bool running;
            try { running = coroutine.routine.MoveNext(); }
            catch (Exception exception) { Debug.LogError(exception); running = false; }
            if (!running) {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            coroutine.Wait(current is IEnumerator nested ? StartCoroutine(nested) : current);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable is called, though Unity's CreateInstance calls both; only null
            // serialized fields are filled.
            T instance = (T)Activator.CreateInstance(typeof(T));
            Engine.Deserialize(instance);
            return instance;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal bool done;
        private object instruction;
        private int frame;
        private float until;

        internal void Wait(object yielded)
        {
            instruction = yielded;
            frame = Engine.frame;
            if (yielded is WaitForSeconds scaled) until = Time.time + scaled.seconds;
            if (yielded is WaitForSecondsRealtime realtime) until = Time.unscaledTime + realtime.seconds;
        }

        internal bool Ready() => Engine.frame > frame && instruction switch {
            WaitForSeconds => Time.time >= until,
            WaitForSecondsRealtime => Time.unscaledTime >= until,
            WaitUntil wait => wait.predicate(),
            Coroutine other => other.done,
            _ => true
        };
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    /// <summary>
    /// The engine host's part, the stand-in's own: boots the game, runs frames, unloads the scene
    /// and sets serialized fields as a scene load does.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> pending = new List<GameObject>();
        internal static int frame;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static void Boot(Assembly game)
        {
            foreach (Type type in game.GetTypes())
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                        method.Invoke(null, null);
        }

        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;
            Each(behaviour => {
                if (behaviour.started) return;
                behaviour.started = true;
                Call(behaviour, "Start");
            });
            Each(behaviour => Call(behaviour, "Update"));
            Each(behaviour => behaviour.Resume());
            Each(behaviour => Call(behaviour, "LateUpdate"));
            while (pending.Count > 0) {
                GameObject gameObject = pending[0];
                pending.RemoveAt(0);
                Kill(gameObject);
            }
            Input.EndFrame();
        }

        public static void UnloadAll()
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
                if (gameObject.transform.parent == null)
                    Kill(gameObject);
            pending.Clear();
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Members).SetValue(target, value);
        }

        public static T New<T>()
        {
            T value = Activator.CreateInstance<T>();
            Deserialize(value);
            return value;
        }

        internal static void Deserialize(object target)
        {
            foreach (FieldInfo field in target.GetType().GetFields(Members)) {
                if (field.GetValue(target) != null || field.IsInitOnly || field.IsDefined(typeof(SerializeReference)))
                    continue;
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                    continue;
                Type type = field.FieldType;
                object value = null;
                if (type == typeof(string))
                    value = "";
                else if (type.IsArray)
                    value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    value = Activator.CreateInstance(type);
                else if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type))
                    Deserialize(value = Activator.CreateInstance(type));
                if (value != null)
                    field.SetValue(target, value);
            }
        }

        internal static void Enable(Component component)
        {
            if (component is not MonoBehaviour behaviour)
                return;
            if (!behaviour.awoken) {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            Call(behaviour, "OnEnable");
        }

        internal static void Walk(GameObject gameObject, bool enable)
        {
            foreach (Component component in gameObject.components.ToArray()) {
                if (enable)
                    Enable(component);
                else if (component is MonoBehaviour behaviour) {
                    behaviour.coroutines.Clear();
                    Call(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Walk(child.gameObject, enable);
        }

        private static void Kill(GameObject gameObject)
        {
            if (gameObject.destroyed)
                return;
            if (gameObject.activeInHierarchy)
                Walk(gameObject, false);
            Bury(gameObject);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
        }

        private static void Bury(GameObject gameObject)
        {
            gameObject.destroyed = true;
            GameObject.all.Remove(gameObject);
            foreach (Component component in gameObject.components)
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                    Call(behaviour, "OnDestroy");
            foreach (Transform child in gameObject.transform.children)
                Bury(child.gameObject);
        }

        private static void Each(Action<MonoBehaviour> action)
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
                foreach (Component component in gameObject.components.ToArray())
                    if (component is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                        action(behaviour);
        }

        private static void Call(MonoBehaviour behaviour, string name)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
                methods[(type, name)] = method = type.GetMethod(name, Members, Type.EmptyTypes);
            try { method?.Invoke(behaviour, null); }
            catch (TargetInvocationException exception) { Debug.LogError(exception.InnerException); }
        }
    }

    public class SerializeField : Attribute { }

    public class SerializeReference : Attribute { }

    public class HideInInspector : Attribute { }

    public class ExecuteInEditMode : Attribute { }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The required types are ignored; Unity adds them along with the component.
        /// </summary>
        public RequireComponent(params Type[] types) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
    }

    public enum RuntimeInitializeLoadType { BeforeSceneLoad }

    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }
}
