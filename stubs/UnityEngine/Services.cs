// Stand-in for the Unity engine's services and components that the scripts call: log, saved
// preferences, input, camera, canvas, and players of animation, particles and sound, which only
// record what they are told so that the host and the tests can read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    // Kept in a file beside the program, as Unity keeps them on disk: read at the first use and
    // written on each change.
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(file))
                    {
                        foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                            values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                    }
                }
                return values;
            }
        }

        static void Write()
        {
            File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // This stub writes the file on every change, while Unity writes preferences to disk on
            // PlayerPrefs.Save or when the application quits.
            Write();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    // Set by the host: the pointer, and the key pressed during the next frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static KeyCode keyDown;

        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// This stub returns the first Camera found and ignores tags, while Unity returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
    }

    public class Animator : Behaviour
    {
        public readonly List<string> told = new List<string>();

        public void SetTrigger(string name) { told.Add(name); }

        public void Play(string stateName) { told.Add(stateName); }

        public void Rebind() { told.Add("Rebind"); }
    }

    public class Animation : Behaviour
    {
        public readonly List<string> told = new List<string>();

        public void Play() { told.Add("Play"); }

        public void Play(string animation) { told.Add(animation); }
    }

    public class ParticleSystem : Component
    {
        public readonly List<string> told = new List<string>();

        public void Play() { told.Add("Play"); }

        public void Emit(int count) { told.Add("Emit " + count); }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public readonly List<string> told = new List<string>();
        public AudioClip clip;
        public bool loop;

        /// <summary>
        /// This stub only records the clip's name and throws when clip is null, while Unity plays
        /// nothing for a null clip.
        /// </summary>
        public void Play() { told.Add(clip.name); }

        public void PlayOneShot(AudioClip shot) { told.Add(shot.name); }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

        // Uploads the pixels to the graphics card in Unity; there is none here.
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }
}
