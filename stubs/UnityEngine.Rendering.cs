// Stand-in for the Unity 5 engine (UnityEngine): cameras, lights, renderers and materials, text
// meshes and fonts, textures, the webcam device, particles, audio, UI (UnityEngine.UI), WWW and
// Resources, holding the values that src/ sets and reads. Nothing is drawn or heard: the player
// prints these values instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        /// <summary>
        /// Any enabled camera can be returned, whereas Unity's Camera.main only takes one tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Material : Object
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Texture mainTexture { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float f; return floats.TryGetValue(property, out f) ? f : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared, own;

        public Material sharedMaterial { get { return own ?? shared; } set { shared = value; own = null; } }
        public Material material
        {
            get { return own ?? (own = shared == null ? new Material() : new Material(shared)); }
            set { shared = own = value; }
        }

        internal override Component CloneFor(GameObject go)
        {
            Renderer r = (Renderer)base.CloneFor(go);
            r.shared = own ?? shared;
            r.own = null;
            return r;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    public enum FontStyle { Normal }

    public struct CharacterInfo
    {
        public int advance;
    }

    /// <summary>A plain font: every printable character advances six tenths of the font size.</summary>
    public class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            // Every non-control character gets the same advance here, while Unity returns false
            // for characters not yet put into the font texture.
            info = new CharacterInfo { advance = Mathf.RoundToInt((size == 0 ? 13 : size) * 0.6f) };
            return !char.IsControl(ch);
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float characterSize = 1f;
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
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
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void Apply() { }
    }

    /// <summary>The webcam device: once playing, each frame it gives is a plain grey picture.</summary>
    public class WebCamTexture : Texture
    {
        public WebCamTexture() { width = 640; height = 480; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public Color[] GetPixels()
        {
            Color[] frame = new Color[width * height];
            // Frames are a fixed grey while playing and black otherwise, not camera images as in
            // Unity.
            for (int i = 0; i < frame.Length; i++) frame[i] = isPlaying ? new Color(0.5f, 0.5f, 0.5f, 1) : Color.black;
            return frame;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        float vol = 1f;
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once started, the source stays playing until Stop, since nothing here ends it when the
        /// clip would finish, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public static class Resources
    {
        /// <summary>Reads a folder of the Resources folder: images become textures, sounds clips.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Engine.resourcesPath, path);
            if (!Directory.Exists(dir)) return new T[0];
            var found = new List<Object>();
            foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object o = null;
                if (ext == ".png")
                {
                    byte[] b = File.ReadAllBytes(file);
                    // Only the image's size is taken, and its pixels stay at default values,
                    // unlike a texture Unity loads.
                    o = new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
                }
                else if (ext == ".wav" || ext == ".ogg") o = new AudioClip();
                if (o == null) continue;
                o.name = Path.GetFileNameWithoutExtension(file);
                found.Add(o);
            }
            return found.OfType<T>().ToArray();
        }
    }

    /// <summary>Web requests, made for real through .NET's HTTP client.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        string body, failure;

        public WWW(string url) { request = client.GetAsync(url); }

        public string text { get { WaitForCompletion(); return body; } }
        public string error { get { WaitForCompletion(); return failure; } }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

        internal void WaitForCompletion()
        {
            if (body != null || failure != null) return;
            try
            {
                HttpResponseMessage response = request.GetAwaiter().GetResult();
                body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                body = "";
                failure = e.GetBaseException().Message;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    /// <summary>The text field: Select gives it the focus on the next frame, as in Unity.</summary>
    public class InputField : MonoBehaviour
    {
        public string text = "";
        public bool isFocused { get; private set; }
        bool selecting;

        public void Select() { selecting = true; }

        void Update()
        {
            if (selecting) isFocused = true;
            selecting = false;
        }
    }
}
