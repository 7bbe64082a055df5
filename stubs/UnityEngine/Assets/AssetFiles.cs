// Stand-in for Unity's asset import: turns a file (prefab text, table, audio, image) into an engine object.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        private static readonly Dictionary<string, Sprite> s_Sprites = new Dictionary<string, Sprite>();
        private static readonly Dictionary<string, AudioClip> s_Clips = new Dictionary<string, AudioClip>();

        internal static void Reset()
        {
            lock (s_Sprites)
            {
                s_Sprites.Clear();
                s_Clips.Clear();
            }
        }

        private static string Ext(string extension)
        {
            return (extension ?? "").TrimStart('.').ToLowerInvariant();
        }

        /// <summary>
        /// Unity also imports .csv, .xml and .html files as TextAsset; here only these extensions
        /// count as text, so CanGive refuses a request for such a file.
        /// </summary>
        private static bool IsText(string ext)
        {
            return ext == "txt" || ext == "json" || ext == "bytes" || ext == "bin";
        }

        private static bool IsAudio(string ext)
        {
            return ext == "wav" || ext == "mp3" || ext == "ogg";
        }

        /// <summary>
        /// Unity imports many more image formats, such as .tga, .psd, .bmp and .gif; this stub
        /// accepts only PNG and JPEG.
        /// </summary>
        private static bool IsImage(string ext)
        {
            return ext == "png" || ext == "jpg" || ext == "jpeg";
        }

        private static bool WantsTexture(Type wanted)
        {
            return wanted != null && wanted != typeof(Object) && typeof(Texture).IsAssignableFrom(wanted);
        }

        // Which of a file's assets a request gets (an image is a sprite or a texture).
        internal static string Kind(string extension, Type wanted)
        {
            return IsImage(Ext(extension)) ? (WantsTexture(wanted) ? "texture" : "sprite") : "asset";
        }

        internal static bool CanGive(string extension, Type wanted)
        {
            string ext = Ext(extension);
            if (wanted == null || wanted == typeof(Object))
            {
                return ext == "prefab" || IsText(ext) || IsAudio(ext) || IsImage(ext);
            }
            if (ext == "prefab")
            {
                return wanted == typeof(GameObject) || typeof(Component).IsAssignableFrom(wanted);
            }
            if (IsText(ext))
            {
                return wanted.IsAssignableFrom(typeof(TextAsset));
            }
            if (IsAudio(ext))
            {
                return wanted.IsAssignableFrom(typeof(AudioClip));
            }
            if (IsImage(ext))
            {
                return wanted.IsAssignableFrom(typeof(Sprite)) || wanted.IsAssignableFrom(typeof(Texture2D));
            }
            return false;
        }

        public static Object Load(string name, string extension, byte[] bytes, Type wanted)
        {
            string ext = Ext(extension);
            if (ext == "prefab")
            {
                return PrefabFile.Parse(name, Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
            }
            if (IsAudio(ext))
            {
                // An MP3 or OGG clip always gets a length of 1 s here, while a clip imported by
                // Unity reports its real duration.
                return new AudioClip(name, ext == "wav" ? WavLength(bytes) : 1f);
            }
            if (IsImage(ext))
            {
                // Only the image size is read from the bytes and the pixels are never decoded,
                // unlike Unity's import, which loads the picture itself.
                Texture2D texture = MakeTexture(name, bytes);
                if (WantsTexture(wanted))
                {
                    return texture;
                }
                return MakeSprite(texture);
            }
            TextAsset text = new TextAsset(bytes);
            text.name = name;
            return text;
        }

        // A blank sprite of that name, the same one for the same name until the engine is reset.
        internal static Sprite PlaceholderSprite(string name)
        {
            lock (s_Sprites)
            {
                Sprite sprite;
                if (!s_Sprites.TryGetValue(name, out sprite))
                {
                    Texture2D texture = new Texture2D(1, 1);
                    texture.name = name;
                    sprite = MakeSprite(texture);
                    s_Sprites[name] = sprite;
                }
                return sprite;
            }
        }

        internal static AudioClip PlaceholderClip(string name)
        {
            lock (s_Sprites)
            {
                AudioClip clip;
                if (!s_Clips.TryGetValue(name, out clip))
                {
                    clip = new AudioClip(name, 1f);
                    s_Clips[name] = clip;
                }
                return clip;
            }
        }

        private static Sprite MakeSprite(Texture2D texture)
        {
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = texture.name;
            return sprite;
        }

        // Size from a PNG's IHDR or a JPEG's frame header; 1x1 when neither is found.
        private static Texture2D MakeTexture(string name, byte[] b)
        {
            int width = 1;
            int height = 1;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            }
            else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length && b[i] == 0xFF)
                {
                    byte marker = b[i + 1];
                    int length = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        height = (b[i + 5] << 8) | b[i + 6];
                        width = (b[i + 7] << 8) | b[i + 8];
                        break;
                    }
                    i += 2 + length;
                }
            }
            Texture2D texture = new Texture2D(Math.Max(1, width), Math.Max(1, height));
            texture.name = name;
            return texture;
        }

        // Seconds of a RIFF/WAVE file: the data chunk's size over the byte rate; 1 s when unreadable.
        private static float WavLength(byte[] b)
        {
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
            {
                return 1f;
            }
            int byteRate = 0;
            int pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt " && pos + 20 <= b.Length)
                {
                    byteRate = BitConverter.ToInt32(b, pos + 16);
                }
                else if (id == "data")
                {
                    return byteRate > 0 ? (float)size / byteRate : 1f;
                }
                if (size < 0)
                {
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            return 1f;
        }
    }
}
