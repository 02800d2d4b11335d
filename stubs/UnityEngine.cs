// A plain stand-in for the Unity engine: only the members that the game's scripts, the example and
// the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static List<Object> destroyed = new List<Object>();

        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            foreach (Component c in source.components)
            {
                // Each component is a new default instance, so field values and the source's
                // position are not copied, unlike Unity's Instantiate, which clones them.
                copy.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            return copy;
        }

        // As in the engine, the object goes at the end of the frame.
        public static void Destroy(Object obj)
        {
            destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string name;
        public Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            scene.Add(this);
        }

        public static GameObject Find(string name)
        {
            return scene.Find(g => g.name == name);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour)
            {
                MonoBehaviour.scripts.Add((MonoBehaviour)c);
                ((MonoBehaviour)c).Call("Awake");
            }
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: moving a parent does not move its children, unlike Unity's world
        /// position.
        /// </summary>
        public Vector3 position;
        public Vector3 eulerAngles;
        public Transform parent;

        List<GameObject> Children() => GameObject.scene.FindAll(g => g.transform.parent == this);

        public int childCount => Children().Count;

        public Transform GetChild(int index) => Children()[index].transform;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        bool started;

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        // One frame of the player loop: Start for each script not yet started, then Update, then the Destroys.
        public static void RunFrame()
        {
            // By index: a Start may add scripts.
            for (int i = 0; i < scripts.Count; i++)
            {
                if (!scripts[i].started)
                {
                    scripts[i].started = true;
                    scripts[i].Call("Start");
                }
            }
            for (int i = 0; i < scripts.Count; i++)
            {
                // Start and Update run even when enabled is false, unlike Unity, which skips
                // disabled scripts.
                scripts[i].Call("Update");
            }
            // Children of a destroyed object stay in the scene, unlike Unity, which destroys them
            // too.
            GameObject.scene.RemoveAll(g => destroyed.Contains(g));
            scripts.RemoveAll(s => destroyed.Contains(s.gameObject));
            destroyed.Clear();
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        // The upper bound is excluded.
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept as key=value lines in a file in the working folder.
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";

        public static int GetInt(string key)
        {
            string line = Read().Find(l => l.StartsWith(key + "="));
            return line == null ? 0 : int.Parse(line.Substring(key.Length + 1));
        }

        public static void SetInt(string key, int value)
        {
            List<string> lines = Read();
            lines.RemoveAll(l => l.StartsWith(key + "="));
            lines.Add(key + "=" + value);
            File.WriteAllLines(path, lines);
        }

        static List<string> Read()
        {
            return new List<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
        }
    }

    public static class Resources
    {
        // The scene puts its prefabs here by path.
        public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// A path not in the table throws, unlike Unity, which returns null.
        /// </summary>
        public static Object Load(string path) => assets[path];
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// isPlaying never goes back to false, unlike Unity, where it ends with the clip.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Unloads every object of the scene before; the caller lays out the new one.
        public static void LoadScene(string sceneName)
        {
            GameObject.scene.Clear();
            MonoBehaviour.scripts.Clear();
            Object.destroyed.Clear();
            Resources.assets.Clear();
        }
    }
}
