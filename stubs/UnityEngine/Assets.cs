// Stand-in for Unity's assets: Resources.Load reads src/Resources as copied beside the build
// (TextAsset from .txt or .json, Sprite from .png, AudioClip from .wav, an empty GameObject from
// .prefab); AudioSource only keeps whether it plays.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            Object asset = null;
            if (typeof(T) == typeof(TextAsset))
            {
                string found = File.Exists(file + ".txt") ? file + ".txt" : file + ".json";
                if (File.Exists(found))
                    asset = new TextAsset { text = File.ReadAllText(found) };
            }
            else if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
            {
                // The PNG header holds the width and height as big-endian integers at 16 and 20.
                byte[] bytes = File.ReadAllBytes(file + ".png");
                asset = new Sprite { rect = new Rect(0, 0, ReadBigEndian(bytes, 16), ReadBigEndian(bytes, 20)) };
            }
            else if (typeof(T) == typeof(AudioClip) && File.Exists(file + ".wav"))
            {
                // The WAV header holds the bytes per second at 28 and the data size at 40.
                byte[] bytes = File.ReadAllBytes(file + ".wav");
                asset = new AudioClip { length = (float)BitConverter.ToInt32(bytes, 40) / BitConverter.ToInt32(bytes, 28) };
            }
            else if (typeof(T) == typeof(GameObject) && File.Exists(file + ".prefab"))
            {
                asset = new GameObject(name, false);
            }
            if (asset != null)
                asset.name = name;
            return asset as T;
        }

        private static int ReadBigEndian(byte[] bytes, int offset)
        {
            return bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3];
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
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
