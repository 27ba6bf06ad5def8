// Stand-in for the Unity engine and its packages UGUI, TextMeshPro and URP: only what the game's scripts call.
// Engine is the player's part: frames, the mouse click, building a scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<int> BuildScene;
        internal static bool clicked;

        public static void Click() => clicked = true;

        // Start once before the first Update, Update for enabled behaviours on active objects, then the tweens.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            // Start runs here for disabled behaviours too; Unity calls Start only once a script is
            // enabled.
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.enabled && b.gameObject.activeSelf && !b.gameObject.destroyed)) Call(behaviour, "Update");
            DG.Tweening.DOTween.Step(deltaTime);
            clicked = false;
        }

        // Quits: every object and tween goes.
        public static void Reset()
        {
            foreach (var gameObject in GameObject.all.ToList()) gameObject.Destroy();
            DG.Tweening.DOTween.tweens.Clear();
        }

        // Lifecycle methods, public or private, of the class or a base class.
        internal static void Call(object target, string method)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (info == null) continue;
                info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                return;
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>
        /// Here only a GameObject is destroyed, and at once; Unity also destroys a component passed
        /// to it, and only at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => (obj as GameObject)?.Destroy();

        /// <summary>
        /// Passing a component throws InvalidCastException here, while Unity keeps the component's
        /// whole object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();
        internal bool keep;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) { this.name = name; all.Add(this); }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            if (activeSelf) Awaken(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (var component in components.ToList())
                if (value) Awaken(component);
                else Engine.Call(component, "OnDisable");
        }

        private void Awaken(Component component)
        {
            if (!component.awake)
            {
                component.awake = true;
                Engine.Call(component, "Awake");
            }
            // OnEnable runs here, and OnDisable on deactivation, whatever the behaviour's enabled
            // flag; Unity calls them only for enabled behaviours.
            if (!destroyed) Engine.Call(component, "OnEnable");
        }

        internal void Destroy()
        {
            if (destroyed) return;
            destroyed = true;
            all.Remove(this);
            foreach (var component in components.Where(c => c.awake))
            {
                if (activeSelf) Engine.Call(component, "OnDisable");
                Engine.Call(component, "OnDestroy");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awake;

        /// <summary>
        /// Null unless a Transform was added; in Unity every GameObject has one.
        /// </summary>
        public Transform transform => GetComponent<Transform>();

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Setting this field calls neither OnEnable nor OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
        internal bool started;
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class Transform : Component { }
    public class RectTransform : Transform { public Vector2 anchoredPosition; }
    public class CanvasGroup : Component { public float alpha = 1; }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 right => new(1, 0);
        public static Vector2 left => new(-1, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 right => new(1, 0, 0);
        public static Vector3 down => new(0, -1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Color(float r, float g, float b, float a);

    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }
    public enum HorizontalWrapMode { Wrap }

    public static class Mathf { public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value; }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time { public static float deltaTime { get; internal set; } }
    public static class Input { public static bool GetMouseButtonDown(int button) => button == 0 && Engine.clicked; }

    // Kept in a file, so that a later start of the game sees them.
    public static class PlayerPrefs
    {
        private const string Path = "PlayerPrefs.txt";

        private static Dictionary<string, string> Load() =>
            File.Exists(Path) ? File.ReadAllLines(Path).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new();
        public static string GetString(string key) => Load().GetValueOrDefault(key, "");
        public static int GetInt(string key, int defaultValue) => int.Parse(Load().GetValueOrDefault(key, defaultValue.ToString()));
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value) =>
            File.WriteAllLines(Path, Load().Where(pair => pair.Key != key).Select(pair => pair.Key + "=" + pair.Value).Append(key + "=" + value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveListener(UnityAction call) => _calls.Remove(call);
        public void Invoke() { foreach (var call in _calls.ToList()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys what is not DontDestroyOnLoad, then the host builds the scene.
        public static void LoadScene(int sceneBuildIndex)
        {
            // Here the old objects go and the new scene is built within the call; Unity completes
            // LoadScene in the next frame.
            foreach (var gameObject in GameObject.all.Where(g => !g.keep).ToList()) gameObject.Destroy();
            Engine.BuildScene(sceneBuildIndex);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; public HorizontalWrapMode horizontalOverflow; public TextAnchor alignment; }
    public class Image : MonoBehaviour { public Sprite sprite; public Color color; }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        public bool isFocused { get; private set; }
        public void ActivateInputField() => isFocused = true;
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject { }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : MonoBehaviour { public VolumeProfile profile = new(); }
}

namespace UnityEngine.Rendering.Universal
{
    public class ChromaticAberration : VolumeComponent { }
    public class PaniniProjection : VolumeComponent { }
}

namespace TMPro
{
    using UnityEngine;

    public struct TMP_CharacterInfo { public Vector3 bottomRight; }
    public class TMP_TextInfo { public TMP_CharacterInfo[] characterInfo; }

    // Lays the text out on one line of characters 10 units wide.
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";

        public TMP_TextInfo textInfo => new TMP_TextInfo
        {
            characterInfo = text.Select((_, i) => new TMP_CharacterInfo { bottomRight = new((i + 1) * 10, 0, 0) }).ToArray()
        };
    }
}
