// Stands in for the Unity engine's components, input, settings and device calls, with only what the
// scripts call. There is no physics and no rendering: the host reads what the scripts set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;
    }

    // Keeps its parameters for the host to read; a trigger stays set until the host resets it.
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class Camera : Behaviour { }

    public class Sprite
    {
        public string name;
    }

    // A device stand-in: it says which clip it plays.
    public class AudioClip
    {
        public string name;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("audio: plays " + clip.name);
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // The host sets what the player does before a frame; the frame clears it.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    // Values survive a restart through the file that Save writes; setting path reads another file.
    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        public static string path
        {
            get => file;
            set { file = value; values = null; }
        }

        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));
    }

    // A device stand-in: it prints the Java call it would make.
    public class AndroidJavaObject
    {
        protected readonly string name;
        public AndroidJavaObject(string name) { this.name = name; }

        public T Call<T>(string methodName, params object[] args)
        {
            Console.WriteLine("android: " + name + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(name + "." + fieldName);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color;
    }

    public class Button : Behaviour { }
}
