// Stand-in for Unity (UnityEngine): Texture2D, Sprite, Renderer, SpriteRenderer, ParticleSystem (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        byte[] _bytes;

        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The bytes given to LoadImage (the encoded image), empty before.</summary>
        public byte[] bytes { get { return _bytes ?? new byte[0]; } }

        /// <summary>Keeps the bytes; a PNG's header gives the size.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
                return false;
            _bytes = (byte[])data.Clone();
            // Only a PNG header sets the size. Any other non-empty data is still accepted and
            // returns true, and the size given at construction is kept. Unity decodes PNG and JPG
            // and returns false for data it cannot load.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = ReadBigEndian(data, 16);
                height = ReadBigEndian(data, 20);
            }
            return true;
        }

        static int ReadBigEndian(byte[] d, int i)
        {
            return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>pivot is given normalized (0..1) and kept in pixels, as Unity does.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
