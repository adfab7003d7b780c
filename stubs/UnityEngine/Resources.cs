// Stand-in for UnityEngine's Resources and its asset types TextAsset, Texture, Texture2D, AudioClip (no engine here):
// files under Assets/Resources of the current directory; no pixels, no sound.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        // Assets/Resources/<path>.txt → TextAsset, .png → Texture2D, .wav/.ogg → AudioClip; nothing → null.
        public static Object Load(string path)
        {
            string file = Path.Combine(Environment.CurrentDirectory, "Assets", "Resources", path);
            Object asset = null;
            if (File.Exists(file + ".txt")) asset = new TextAsset(File.ReadAllText(file + ".txt", Encoding.UTF8));
            else if (File.Exists(file + ".png")) asset = Texture2D.FromPng(File.ReadAllBytes(file + ".png"));
            else if (File.Exists(file + ".wav") || File.Exists(file + ".ogg")) asset = new AudioClip();
            if (asset != null) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return asset;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        // Size from the PNG's IHDR chunk (big-endian width and height at bytes 16 and 20).
        internal static Texture2D FromPng(byte[] b)
        {
            Func<int, int> be = i => b.Length < i + 4 ? 0 : b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
            return new Texture2D(be(16), be(20));
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }
}
