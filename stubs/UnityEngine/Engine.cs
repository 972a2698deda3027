// Stand-in for Unity's input, camera, log and Resources (see Object.cs). Input, the camera and the
// event system answer from state that the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Set by the host, in screen units.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        /// <summary>The host presses a mouse button; the press lasts one frame.</summary>
        public static void PressMouseButton(int button) => buttonsDown.Add(button);

        /// <summary>The host holds an axis (for example "Horizontal") until it sets it again.</summary>
        public static void SetAxisRaw(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame() => buttonsDown.Clear();

        internal static void Reset()
        {
            buttonsDown.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>One screen unit is one world unit, counted from the camera's position.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => PlayerLoop.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => !(c is null) && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + position;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    /// <summary>
    /// Reads the project's Resources folder, copied beside the build's output: a Texture2D from a
    /// PNG file, a GameObject from a .prefab placeholder, a TextAsset from a text file.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Select(LoadFile).OfType<T>().FirstOrDefault();
        }

        private static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    return new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = name };
                case ".prefab":
                    return new GameObject(name, false);
                default:
                    return new TextAsset(File.ReadAllText(file)) { name = name };
            }
        }

        private static int BigEndian(byte[] bytes, int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }
}
