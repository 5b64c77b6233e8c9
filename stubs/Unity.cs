// Stand-in for Unity's engine (UnityEngine) and UI (UnityEngine.UI): only the members that Main.cs and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class BaseRaycaster : Component { }
}

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public override string ToString() => $"({x}, {y})";
    }

    public struct Rect
    {
        /// <summary>
        /// The stub drops its arguments, while Unity's Rect stores x, y, width and height.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color gray => new Color { r = 0.5f, g = 0.5f, b = 0.5f, a = 1 };
    }

    public enum RenderMode { ScreenSpaceOverlay }

    public static class Screen
    {
        /// <summary>
        /// These are settable fields here, while Unity's Screen sizes are read-only properties.
        /// </summary>
        public static int width, height;
    }

    // The scene: every GameObject made, each keeping its components; a RectTransform added becomes its transform.
    public class GameObject
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public string name;
        public Transform transform;
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            AddComponent<Transform>();
        }

        public GameObject gameObject => this;
        /// <summary>
        /// Returns the last object made with that name, even an inactive one, while Unity's Find
        /// returns only active objects.
        /// </summary>
        public static GameObject Find(string name) => scene.FindLast(g => g.name == name);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component { }

    public class Canvas : Component
    {
        public RenderMode renderMode;
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Only adds to the new parent's list: no parent is recorded and the old parent keeps the
        /// child, while Unity moves it.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays) => parent.children.Add(this);

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot, anchoredPosition, sizeDelta;
    }

    public class Texture2D
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public static class ImageConversion
    {
        // Reads the size from a PNG's header; anything else is refused.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Unity also decodes JPG data.
            if (data.Length < 24 || BitConverter.ToUInt64(data, 0) != 0x0A1A0A0D474E5089) return false;
            tex.width = BigEndian(data, 16);
            tex.height = BigEndian(data, 20);
            return true;
        }

        static int BigEndian(byte[] data, int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
    }

    public class Sprite
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : Component
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution;
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Shadow : Component
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }

    public class GraphicRaycaster : UnityEngine.EventSystems.BaseRaycaster { }

    public class Button : Component
    {
        public class ButtonClickedEvent
        {
            Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // A scene loaded anew holds none of the objects of the one before.
        public static void LoadScene(string sceneName) => GameObject.scene.Clear();
    }
}
