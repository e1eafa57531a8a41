// Stand-in for the Unity engine: the host program is not available here, so this holds only the
// members that the game's scripts call, and runs the scene's messages (Engine) as the engine would.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class HideInInspector : Attribute
    {
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Unlike Unity, the copy keeps the source's name without "(Clone)", its components are
        /// shallow MemberwiseClone copies with a fresh Transform, and no Awake is sent to it.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = new GameObject(source.name);

            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    Component clone = (Component)component.MemberwiseClone();
                    clone.gameObject = copy;
                    copy.components.Add(clone);
                }
            }

            copy.transform.position = position;
            return original is GameObject ? (T)(object)copy : (T)(object)copy.GetComponent(original.GetType());
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in Engine.scene)
            {
                Component component = gameObject.GetComponent(typeof(T));

                if (component != null)
                {
                    return (T)(object)component;
                }
            }

            return null;
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted here and the default is null; Unity starts at "Untagged" and
        /// throws for a tag not defined in the project.
        /// </summary>
        public string tag;
        public List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Unity sends Awake to a new MonoBehaviour at once; here only Engine.Send calls it, so a
        /// component added after Engine.Start never gets Awake or Start.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.scene.Find(gameObject => gameObject.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// A plain field: unlike Unity, where moving a parent moves its children, position here
        /// ignores parent.
        /// </summary>
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public Vector2 size;
        public Color color;
        public string sortingLayerName;
        public int sortingOrder;
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        // Reads src/Assets/Resources, copied beside the build output: a TextAsset is path.txt, any other
        // type a new GameObject named after path.png (not in the scene), carrying that type.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);

            if (typeof(T) == typeof(TextAsset))
            {
                return File.Exists(file + ".txt") ? (T)(object)new TextAsset(File.ReadAllText(file + ".txt")) : null;
            }

            if (!File.Exists(file + ".png"))
            {
                return null;
            }

            GameObject gameObject = new GameObject(Path.GetFileName(path));
            Engine.scene.Remove(gameObject);

            if (typeof(T) == typeof(GameObject))
            {
                return (T)(object)gameObject;
            }

            return (T)(object)(gameObject.GetComponent(typeof(T)) ?? gameObject.AddComponent(typeof(T)));
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        /// <summary>
        /// Never returns max, while Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Abs(float value)
        {
            return Math.Abs(value);
        }

        public static int Clamp(int value, int min, int max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static int CeilToInt(float value)
        {
            return (int)Math.Ceiling(value);
        }

        public static int FloorToInt(float value)
        {
            return (int)Math.Floor(value);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 vector)
        {
            return new Vector2(vector.x, vector.y);
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        /// <summary>
        /// Prints each float in full, where Unity rounds to a fixed number of decimals.
        /// </summary>
        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = default(Quaternion);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin { get { return x; } }
        public float xMax { get { return x + width; } }
        public float yMin { get { return y; } }
        public float yMax { get { return y + height; } }
        public Vector2 size { get { return new Vector2(width, height); } }

        public void Set(float x, float y, float width, float height)
        {
            this = new Rect(x, y, width, height);
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }
    }

    // The engine's part: the scene's objects, and each MonoBehaviour's Awake, Start and Update messages,
    // private methods found by name as the engine finds them.
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();

        public static void Start()
        {
            Send("Awake");
            Send("Start");
        }

        public static void Frame(float frameTime)
        {
            Time.unscaledDeltaTime = frameTime;
            Time.deltaTime = frameTime * Time.timeScale;
            Send("Update");
        }

        private static void Send(string message)
        {
            foreach (GameObject gameObject in scene.ToArray())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    component.GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.Invoke(component, null);
                }
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Component
    {
        public string sortingLayerName;
        public int sortingOrder;
    }
}
