/*
 * Stand-in for the engine's assets, audio, cameras and textures. No art or sound ships: Resources
 * gives blank placeholders named by the path asked for, audio prints what it plays, and with no
 * renderer a texture encodes as a blank white PNG of its size.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
    }

    public class TextAsset : Object
    {
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            return new T { name = path };
        }

        /// <summary>
        /// An audio clip for a path under "Audio/", a sprite for any other.
        /// </summary>
        public static Object Load(string path)
        {
            return path.StartsWith("Audio/") ? Load<AudioClip>(path) : Load<Sprite>(path);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        /// <summary>
        /// Placeholder clips have no length, so nothing is ever playing.
        /// </summary>
        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Host.Log("audio: " + (clip == null ? "none" : clip.name));
        }

        public void Stop()
        {
        }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
            Host.Log("animation: " + name + " " + stateName);
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// There is no renderer.
        /// </summary>
        public void Render()
        {
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// There is no renderer: the texture stays white.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// A valid PNG of the texture's size, every pixel white.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 3];
                Array.Fill(row, (byte)0xFF, 1, width * 3);
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8; // bit depth
            header[9] = 2; // colour type: RGB
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            WriteBigEndian(chunk, 8 + data.Length, ~crc);
            stream.Write(chunk);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
