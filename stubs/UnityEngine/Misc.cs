// Plain stand-in of the Unity engine's assets and services (textures, materials, Resources, PlayerPrefs, Application, Debug, WWW), not a rebuild: written from what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine;

public enum TextureFormat { ARGB32 = 5 }

public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

public class Texture2D : Texture
{
    Color[] px;
    public Texture2D(int width, int height) { Size(width, height); }
    public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

    void Size(int w, int h) { width = w; height = h; px = new Color[w * h]; }

    void Check(int x, int y, int w, int h)
    {
        if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height) throw new UnityException("Texture rectangle is out of bounds");
    }

    public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
    {
        Check(x, y, blockWidth, blockHeight);
        var r = new Color[blockWidth * blockHeight];
        for (int j = 0; j < blockHeight; j++) Array.Copy(px, (y + j) * width + x, r, j * blockWidth, blockWidth);
        return r;
    }

    public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

    public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
    {
        Check(x, y, blockWidth, blockHeight);
        if (colors.Length < blockWidth * blockHeight) throw new UnityException("SetPixels: too few pixels in the array");
        for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, px, (y + j) * width + x, blockWidth);
    }

    public void Apply() { }

    // Only the PNG header is read (size); the pixels stay blank.
    public bool LoadImage(byte[] data)
    {
        if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
        Func<int, int> be = i => data[i] << 24 | data[i + 1] << 16 | data[i + 2] << 8 | data[i + 3];
        Size(be(16), be(20));
        return true;
    }
}

public class Shader : Object
{
    /// <summary>
    /// Returns a new shader for any name, unlike Unity, where Shader.Find gives null for a shader
    /// it doesn't know.
    /// </summary>
    public static Shader Find(string name) { return new Shader { name = name }; }
}

public class Material : Object
{
    public Texture mainTexture;
    public Color color = Color.white;
    public Material(Shader shader) { }
    public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
}

public class TextAsset : Object
{
    public string text { get; }
    public TextAsset(string text) { this.text = text; }
}

public static class Resources
{
    public static T Load<T>(string path) where T : Object
    {
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
        string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
        // Only text assets load here; any other T gives null, unlike Unity, whose Resources.Load
        // also loads textures, prefabs and other assets.
        if (file == null || typeof(T) != typeof(TextAsset)) return null;
        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
    }
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory for the run, unlike Unity, whose PlayerPrefs are kept on disk
    /// between sessions.
    /// </summary>
    static readonly Dictionary<string, int> ints = new();
    public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
    public static void SetInt(string key, int value) { ints[key] = value; }
}

public static class Application
{
    public static string lastOpenedURL, loadedLevelName;
    public static void OpenURL(string url) { lastOpenedURL = url; Console.WriteLine("OpenURL " + url); }
    /// <summary>
    /// Only records and prints the name; no scene is loaded, unlike Unity.
    /// </summary>
    public static void LoadLevel(string name) { loadedLevelName = name; Console.WriteLine("LoadLevel " + name); }
    public static string persistentDataPath
    {
        get { string p = Path.Combine(AppContext.BaseDirectory, "persistent"); Directory.CreateDirectory(p); return p; }
    }
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
    public static void LogError(object message) { Console.WriteLine("Error: " + message); }
}

public class UnityException : Exception
{
    public UnityException(string message) : base(message) { }
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

public class WWWForm
{
    internal readonly List<KeyValuePair<string, string>> fields = new();
    public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
}

public class WWW
{
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
    volatile bool done;
    public bool isDone => done;
    public string error { get; private set; }
    public string text { get; private set; } = "";

    public WWW(string url, WWWForm form)
    {
        Task.Run(async () =>
        {
            try
            {
                using (HttpResponseMessage r = await http.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    text = await r.Content.ReadAsStringAsync();
                    error = r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        });
    }
}
