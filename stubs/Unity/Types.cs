// Stand-in for the Unity engine's value types, textures, components and a stand-in display: only
// what the game's scripts call, with no renderer, sound or physics behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Fields only, no properties that return a vector, so Newtonsoft can write it.</summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>
        /// Compares exactly, unlike Unity, whose operator counts two vectors within a tiny distance
        /// of each other as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>Keeps the angles as they are given; no rotation math.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Round(float f) => MathF.Round(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>max is exclusive.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public enum TextureFormat { ARGB32 }
    public enum FilterMode { Point, Bilinear }

    /// <summary>Keeps its pixels; LoadImage reads only the size from a PNG's header.</summary>
    public class Texture2D : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true) => Resize(width, height);

        void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        /// <summary>
        /// Out-of-range coordinates are not clamped or wrapped here as Unity does by the texture's
        /// wrap mode: an x past the width reads into the next row, and anything outside the array
        /// throws.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void Apply() { }

        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 0x89, (byte)'P', (byte)'N', (byte)'G' };
            // Only a PNG signature is accepted, while Unity also decodes JPG; on success the
            // pixels are reset to blank colours instead of the image's own.
            if (data.Length < 24 || !data.AsSpan(0, 4).SequenceEqual(signature)) return false;
            Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        static int BigEndian(byte[] data, int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot and pixelsPerUnit are ignored, unlike Unity, which uses them to place and
        /// scale the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, rect = rect };
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public Resolution(int width, int height, int refreshRate) { this.width = width; this.height = height; this.refreshRate = refreshRate; }
    }

    /// <summary>A stand-in display: a fixed list of resolutions, one size at two refresh rates.</summary>
    public static class Screen
    {
        public static Resolution[] resolutions = { new Resolution(1280, 720, 60), new Resolution(1920, 1080, 60), new Resolution(1920, 1080, 144) };
        public static int width = 1920, height = 1080;
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;

        /// <summary>
        /// Takes effect at once, whereas Unity applies a resolution change when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }

    /// <summary>Six levels, 0 to 5.</summary>
    public static class QualitySettings
    {
        static int level = 5;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Math.Clamp(index, 0, 5);
    }

    public static class Application
    {
        /// <summary>No browser here: the URLs are printed and kept.</summary>
        public static List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
            openedURLs.Add(url);
        }
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float time, speed = 1;
    }

    /// <summary>Keeps the state of each clip; no curves are played.</summary>
    public class Animation : Component
    {
        public AnimationClip clip;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>
        /// An unknown name gets a fresh state here, unlike Unity, which returns null for a clip the
        /// component does not have.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : states[name] = new AnimationState();

        public void Play(string animation) { }
    }

    /// <summary>The modules write through to the system, as in the engine; nothing is emitted.</summary>
    public class ParticleSystem : Component
    {
        int maxParticles;
        MinMaxCurve rateOverTime;
        Vector3 shapeScale, shapePosition;

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };
        public ShapeModule shape => new ShapeModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;
            public int maxParticles { get => system.maxParticles; set => system.maxParticles = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public Vector3 scale { get => system.shapeScale; set => system.shapeScale = value; }
            public Vector3 position { get => system.shapePosition; set => system.shapePosition = value; }
        }

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
        }
    }

    public class AudioSource : Component
    {
        public float volume = 1;
    }

    public enum DepthTextureMode { None, Depth }

    public class Camera : Component
    {
        public DepthTextureMode depthTextureMode;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Canvas : Component
    {
        /// <summary>No renderer to drive.</summary>
        public static void ForceUpdateCanvases() { }
    }
}
