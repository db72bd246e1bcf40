// Stand-in for Unity's audio, rendering and image types (AudioModule, CoreModule,
// ParticleSystemModule, ImageConversionModule): they keep what plays and what is drawn, for the
// text screen; nothing is heard or drawn.
using System;

namespace UnityEngine
{
    /// <summary>A blank clip of a given length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float startedAt = float.NaN;

        public bool isPlaying => clip != null && Time.time - startedAt < clip.length;
        public void Play() => startedAt = Time.time;
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    /// <summary>Plays for duration seconds from Play.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 0.5f;
        float startedAt = float.NaN;

        public bool isPlaying => Time.time - startedAt < duration;
        public void Play() => startedAt = Time.time;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public override string ToString() => name != "" ? name : width + "x" + height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes a PNG's width and height from its header; false if the bytes are no PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect, name = texture.name };

        public override string ToString() => name != "" ? name : rect.width + "x" + rect.height;
    }
}
