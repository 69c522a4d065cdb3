// Stand-in for UnityEngine (Unity engine): rendering objects with no output — Renderer, SpriteRenderer, Material, Shader,
// MaterialPropertyBlock, RenderSettings, Texture/Texture2D (sizes read from PNG/JPEG data, PNG written from the pixels),
// Sprite, ShaderVariantCollection, GL and the immediate-mode GUI (GUI, GUILayout, Event: nothing is drawn; the texts laid
// out are kept and a button is pressed by GUI.Press). They keep their state so code can read it back. ParticleSystem, Animator and Animation run in simulated
// time (clip events are sent like Unity's animation events). Also two helpers shared by this area's stand-ins
// (per-instance runtime state, CRC-32).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	// Runtime (not serialised) state kept beside an instance, so a clone made by Instantiate starts fresh as in Unity.
	internal static class PerInstance<TOwner, TState> where TOwner : class where TState : class, new()
	{
		static readonly ConditionalWeakTable<TOwner, TState> s_Table = new ConditionalWeakTable<TOwner, TState>();
		public static TState Of(TOwner owner) => s_Table.GetValue(owner, _ => new TState());
	}

	internal static class Crc
	{
		static readonly uint[] s_Table = Make();
		static uint[] Make()
		{
			var t = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[n] = c;
			}
			return t;
		}
		public static uint Compute(byte[] data, int offset, int count)
		{
			uint c = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++) c = s_Table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
			return c ^ 0xFFFFFFFFu;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		Shader() { }

		public static Shader Find(string name)
		{
			lock (s_Shaders)
			{
				// Any name gives a shader in this stub, created on first request and then reused,
				// unlike Unity, where Shader.Find returns null for a shader that is not found.
				if (!s_Shaders.TryGetValue(name, out Shader s)) s_Shaders[name] = s = new Shader { name = name };
				return s;
			}
		}

		// Stable ids: the same name always gives the same id.
		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
				return id;
			}
		}
	}

	public class Material : Object
	{
		sealed class Props { public readonly Dictionary<int, object> values = new Dictionary<int, object>(); }

		static readonly int s_Color = Shader.PropertyToID("_Color");
		static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; renderQueue = source.renderQueue; name = source.name;
			foreach (var kv in PerInstance<Material, Props>.Of(source).values) Values[kv.Key] = kv.Value;
		}
		Material() { }

		Dictionary<int, object> Values => PerInstance<Material, Props>.Of(this).values;

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		public Color color { get => GetColor(s_Color); set => SetColor(s_Color, value); }
		public Texture mainTexture { get => GetTexture(s_MainTex); set => SetTexture(s_MainTex, value); }

		/// <summary>
		/// This is true only once a value has been set for the id on this material, unlike Unity,
		/// where HasProperty asks whether the material's shader declares the property.
		/// </summary>
		public bool HasProperty(string name) => Values.ContainsKey(Shader.PropertyToID(name));
		public bool HasProperty(int id) => Values.ContainsKey(id);
		public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
		public void SetColor(int id, Color value) => Values[id] = value;
		public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
		public Color GetColor(int id) => Values.TryGetValue(id, out object v) && v is Color c ? c : (id == s_Color ? Color.white : Color.clear);
		public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
		public void SetFloat(int id, float value) => Values[id] = value;
		public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
		public float GetFloat(int id) => Values.TryGetValue(id, out object v) && v is float f ? f : 0f;
		public void SetInt(string name, int value) => SetFloat(name, value);
		public int GetInt(string name) => (int)GetFloat(name);
		public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
		public void SetTexture(int id, Texture value) => Values[id] = value;
		public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
		public Texture GetTexture(int id) => Values.TryGetValue(id, out object v) ? v as Texture : null;

		// Would activate the material for GL drawing; nothing is drawn.
		public bool SetPass(int pass) => true;
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

		public bool isEmpty => values.Count == 0;
		public void Clear() => values.Clear();
		public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
		public void SetFloat(int id, float value) => values[id] = value;
		public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
		public float GetFloat(int id) => values.TryGetValue(id, out object v) && v is float f ? f : 0f;
		public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
		public void SetColor(int id, Color value) => values[id] = value;
		public Color GetColor(int id) => values.TryGetValue(id, out object v) && v is Color c ? c : Color.clear;
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		internal static void Reset() { skybox = null; }
	}

	public class Renderer : Component
	{
		sealed class State { public Material instance; public readonly MaterialPropertyBlock block = new MaterialPropertyBlock(); }

		[SerializeField] Material m_Material;
		[SerializeField] bool m_Enabled = true;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;
		[SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
		[SerializeField] bool m_ReceiveShadows = true;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		/// <summary>
		/// Only the enabled flag and the GameObject's active state count here, unlike Unity, where
		/// isVisible is true only while some camera sees the renderer.
		/// </summary>
		public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value ?? "Default"; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public ShadowCastingMode shadowCastingMode { get => m_CastShadows; set => m_CastShadows = value; }
		public bool receiveShadows { get => m_ReceiveShadows; set => m_ReceiveShadows = value; }

		public Material sharedMaterial { get => m_Material; set => m_Material = value; }

		// As in Unity, the first use of .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				State s = PerInstance<Renderer, State>.Of(this);
				if (s.instance == null || s.instance != sharedMaterial)
				{
					Material shared = sharedMaterial;
					s.instance = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material(Shader.Find(DefaultShader));
					sharedMaterial = s.instance;
				}
				return s.instance;
			}
			set { sharedMaterial = value; PerInstance<Renderer, State>.Of(this).instance = value; }
		}

		internal virtual string DefaultShader => "Standard";

		/// <summary>
		/// This is a zero-size box at the transform's position, unlike Unity, where a renderer's
		/// bounds enclose its drawn geometry in world space.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		public bool HasPropertyBlock() => !PerInstance<Renderer, State>.Of(this).block.isEmpty;
		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			properties.Clear();
			foreach (var kv in PerInstance<Renderer, State>.Of(this).block.values) properties.values[kv.Key] = kv.Value;
		}
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			MaterialPropertyBlock mine = PerInstance<Renderer, State>.Of(this).block;
			mine.Clear();
			if (properties != null) foreach (var kv in properties.values) mine.values[kv.Key] = kv.Value;
		}
	}

	public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Vector2 m_Size = Vector2.one;
		[SerializeField] SpriteDrawMode m_DrawMode;
		[SerializeField] bool m_FlipX, m_FlipY;

		public Sprite sprite
		{
			get => m_Sprite;
			set { m_Sprite = value; if (value != null) m_Size = value.bounds.size; }
		}
		public Color color { get => m_Color; set => m_Color = value; }
		public Vector2 size { get => m_Size; set => m_Size = value; }
		public SpriteDrawMode drawMode { get => m_DrawMode; set => m_DrawMode = value; }
		public bool flipX { get => m_FlipX; set => m_FlipX = value; }
		public bool flipY { get => m_FlipY; set => m_FlipY = value; }

		internal override string DefaultShader => "Sprites/Default";

		// World bounds of the drawn sprite (axis-aligned, rotation ignored).
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 abs = new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
				Bounds local = m_Sprite != null ? m_Sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
				Vector3 size = m_DrawMode != SpriteDrawMode.Simple ? (Vector3)m_Size : local.size;
				return new Bounds(transform.position + Vector3.Scale(local.center, scale), Vector3.Scale(size, abs));
			}
		}
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	public class Texture : Object
	{
		protected int m_Width, m_Height;
		protected Texture() { }
		public virtual int width => m_Width;
		public virtual int height => m_Height;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color32[] m_Pixels;
		byte[] m_Encoded;   // the image data last loaded, returned by EncodeToPNG while the pixels are untouched

		Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); format = textureFormat;
		}

		public TextureFormat format { get; private set; }

		Color32[] Pixels => m_Pixels ?? (m_Pixels = new Color32[m_Width * m_Height]);

		public void SetPixel(int x, int y, Color color) { Pixels[Index(x, y)] = color; m_Encoded = null; }
		public Color GetPixel(int x, int y) => Pixels[Index(x, y)];
		public Color[] GetPixels() => Array.ConvertAll(Pixels, c => (Color)c);
		/// <summary>
		/// A colour array of the wrong length is cut or padded with zeroed pixels to width*height
		/// in this stub, unlike Unity, which reports an error for a mismatched pixel count.
		/// </summary>
		public void SetPixels(Color[] colors) { m_Pixels = Array.ConvertAll(colors, c => (Color32)c); Array.Resize(ref m_Pixels, m_Width * m_Height); m_Encoded = null; }
		public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
		public void SetPixels32(Color32[] colors) { m_Pixels = (Color32[])colors.Clone(); Array.Resize(ref m_Pixels, m_Width * m_Height); m_Encoded = null; }
		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode is set,
		/// unlike Unity, where GetPixel clamps or repeats according to the wrap mode.
		/// </summary>
		int Index(int x, int y) => Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1);

		/// <summary>
		/// Both Apply overloads do nothing in this stub, unlike Unity, where Apply uploads the
		/// changed pixels to the GPU and can rebuild mipmaps or drop the readable copy.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

		public bool Resize(int width, int height)
		{
			m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); m_Pixels = null; m_Encoded = null;
			return true;
		}

		// Copies from the screen, which is never drawn here: the area reads back black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			Color32 black = new Color32(0, 0, 0, 255);
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < m_Width && destY + y < m_Height) Pixels[(destY + y) * m_Width + destX + x] = black;
			m_Encoded = null;
		}

		// Reads the image size from PNG or JPEG data (the pixels are not decoded); false for other data.
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			if (data == null || !ImageSize(data, out int w, out int h)) return false;
			Resize(w, h);
			m_Encoded = (byte[])data.Clone();
			return true;
		}

		public byte[] EncodeToPNG()
		{
			if (m_Encoded != null && m_Encoded.Length > 8 && m_Encoded[0] == 0x89 && m_Encoded[1] == (byte)'P') return (byte[])m_Encoded.Clone();
			var raw = new MemoryStream();
			Color32[] px = Pixels;
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++) { Color32 c = px[y * m_Width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			BE(ihdr, 0, (uint)m_Width); BE(ihdr, 4, (uint)m_Height); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] buf = new byte[data.Length + 12];
			BE(buf, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
			Buffer.BlockCopy(data, 0, buf, 8, data.Length);
			BE(buf, 8 + data.Length, Crc.Compute(buf, 4, data.Length + 4));
			s.Write(buf, 0, buf.Length);
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int p = 2;
				while (p + 9 < d.Length && d[p] == 0xFF)
				{
					byte m = d[p + 1];
					int len = (d[p + 2] << 8) | d[p + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[p + 5] << 8) | d[p + 6];
						w = (d[p + 7] << 8) | d[p + 8];
						return w > 0 && h > 0;
					}
					p += 2 + len;
				}
			}
			return false;
		}
	}

	public sealed class Sprite : Object
	{
		Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				Vector3 center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}

		// pivot is given relative to the rect (0..1), as in Unity; the pivot property reads it back in pixels.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite
			{
				name = texture != null ? texture.name : "", texture = texture, rect = rect,
				pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit,
			};
		}
	}

	public sealed class ShaderVariantCollection : Object
	{
		public ShaderVariantCollection() { }
		public bool isWarmedUp { get; private set; }
		/// <summary>
		/// Only the flag is set in this stub, unlike Unity, where WarmUp compiles the collection's
		/// shader variants.
		/// </summary>
		public void WarmUp() { isWarmedUp = true; }
	}

	// Immediate-mode drawing; nothing is drawn here.
	public sealed class GL
	{
		public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
	}

	// ---- Particles: simulated in scaled time, lazily up to Time.time whenever the system is asked or changed. ----

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			Vector3 m_Position, m_Velocity;
			Color32 m_StartColor;
			float m_StartSize, m_Lifetime, m_StartLifetime;
			public Vector3 position { get => m_Position; set => m_Position = value; }
			public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
			public Color32 startColor { get => m_StartColor; set => m_StartColor = value; }
			public float startSize { get => m_StartSize; set => m_StartSize = value; }
			public float remainingLifetime { get => m_Lifetime; set => m_Lifetime = value; }
			public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
		}

		public struct MinMaxCurve
		{
			/// <summary>
			/// Only a single constant is kept in this stub, unlike Unity, where a MinMaxCurve can
			/// also hold a curve or a random range between two values.
			/// </summary>
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}

		// Modules are views that write through to their system, as in Unity.
		public struct MainModule
		{
			readonly ParticleSystem m_PS;
			internal MainModule(ParticleSystem ps) { m_PS = ps; }
			public float duration { get => m_PS.m_Duration; set => m_PS.m_Duration = Math.Max(0.05f, value); }
			public bool loop { get => m_PS.m_Looping; set => m_PS.m_Looping = value; }
			public bool playOnAwake { get => m_PS.m_PlayOnAwake; set => m_PS.m_PlayOnAwake = value; }
			public int maxParticles { get => m_PS.m_MaxParticles; set => m_PS.m_MaxParticles = Math.Max(0, value); }
			public MinMaxCurve startLifetime { get => m_PS.m_StartLifetime; set => m_PS.m_StartLifetime = value.constant; }
			public MinMaxCurve startSize { get => m_PS.m_StartSize; set => m_PS.m_StartSize = value.constant; }
			public MinMaxGradient startColor { get => m_PS.m_StartColor; set => m_PS.m_StartColor = value.color; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_PS;
			internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
			public bool enabled { get => m_PS.m_EmissionEnabled; set { m_PS.Simulate(); m_PS.m_EmissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get => m_PS.m_RateOverTime; set { m_PS.Simulate(); m_PS.m_RateOverTime = Math.Max(0f, value.constant); } }
			public float rateOverTimeMultiplier { get => m_PS.m_RateOverTime; set => rateOverTime = value; }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem m_PS;
			internal ShapeModule(ParticleSystem ps) { m_PS = ps; }
			public bool enabled { get => m_PS.m_ShapeEnabled; set => m_PS.m_ShapeEnabled = value; }
			public Vector3 scale { get => m_PS.m_ShapeScale; set => m_PS.m_ShapeScale = value; }
		}

		sealed class State
		{
			public readonly List<Particle> particles = new List<Particle>();
			public bool playing, paused, emitting;
			public float elapsed, nextEmit, stamp;
		}

		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Looping = true;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] float m_StartLifetime = 5f;
		[SerializeField] float m_StartSize = 1f;
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] float m_RateOverTime = 10f;
		[SerializeField] bool m_ShapeEnabled = true;
		[SerializeField] Vector3 m_ShapeScale = Vector3.one;

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public ShapeModule shape => new ShapeModule(this);

		State S => PerInstance<ParticleSystem, State>.Of(this);

		public bool isPlaying { get { Simulate(); return S.playing && !S.paused; } }
		public bool isPaused => S.paused;
		public bool isStopped { get { Simulate(); return !S.playing && !S.paused && S.particles.Count == 0; } }
		public bool isEmitting { get { Simulate(); return S.emitting && !S.paused; } }
		public int particleCount { get { Simulate(); return S.particles.Count; } }
		public float time { get { Simulate(); return S.elapsed; } }

		public void Play() => Play(true);
		public void Play(bool withChildren) => ForAll(withChildren, ps => ps.PlayOne());
		public void Stop() => Stop(true);
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) =>
			ForAll(withChildren, ps => ps.StopOne(stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear));
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) => ForAll(withChildren, ps => { ps.Simulate(); ps.S.paused = true; });
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) => ForAll(withChildren, ps => { ps.Simulate(); ps.S.particles.Clear(); });
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Simulate();
				if (ps.S.emitting || ps.S.particles.Count > 0) return true;
			}
			return false;
		}

		public void Emit(int count)
		{
			Simulate();
			for (int i = 0; i < count; i++) Spawn(0f);
		}

		public int GetParticles(Particle[] particles)
		{
			Simulate();
			int n = Math.Min(particles.Length, S.particles.Count);
			S.particles.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			Simulate();
			S.particles.Clear();
			for (int i = 0; i < Math.Min(size, particles.Length); i++)
				if (particles[i].remainingLifetime > 0f && S.particles.Count < m_MaxParticles) S.particles.Add(particles[i]);
		}

		// As in Unity: a system set to play on awake starts when its GameObject becomes active, and stops and clears
		// when it is deactivated.
		void OnEnable() { if (m_PlayOnAwake) PlayOne(); }
		void OnDisable() => StopOne(true);

		IEnumerable<ParticleSystem> Systems(bool withChildren) =>
			withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		void ForAll(bool withChildren, Action<ParticleSystem> a) { foreach (ParticleSystem ps in Systems(withChildren)) a(ps); }

		void PlayOne()
		{
			Simulate();
			State s = S;
			if (s.paused) { s.paused = false; return; }
			if (!s.playing || !s.emitting) { s.elapsed = 0f; s.nextEmit = 0f; }
			s.playing = s.emitting = true;
		}

		void StopOne(bool clear)
		{
			Simulate();
			S.playing = S.emitting = S.paused = false;
			if (clear) S.particles.Clear();
		}

		void Spawn(float age)
		{
			if (S.particles.Count >= m_MaxParticles || age >= m_StartLifetime) return;
			// Every particle starts at the transform's position with zero velocity, and the shape
			// module's settings are stored but never read. This is unlike Unity, where start speed
			// and the emitter shape set where particles appear and how they move.
			var p = new Particle { position = transform.position, startColor = m_StartColor, startSize = m_StartSize, startLifetime = m_StartLifetime };
			p.remainingLifetime = m_StartLifetime - age;
			S.particles.Add(p);
		}

		// Brings the simulation up to Time.time: ages particles, emits at rateOverTime, ends a non-looping system.
		internal void Simulate()
		{
			State s = S;
			float now = Time.time, dt = now - s.stamp;
			s.stamp = now;
			if (dt <= 0f || s.paused) return;
			for (int i = s.particles.Count - 1; i >= 0; i--)
			{
				Particle p = s.particles[i];
				// Only the remaining lifetime is aged here; position is never advanced by
				// velocity, unlike Unity, where particles move during simulation.
				p.remainingLifetime -= dt;
				if (p.remainingLifetime <= 0f) s.particles.RemoveAt(i); else s.particles[i] = p;
			}
			if (s.emitting)
			{
				float emitFor = m_Looping ? dt : Math.Min(dt, m_Duration - s.elapsed);
				if (m_EmissionEnabled && m_RateOverTime > 0f)
				{
					float step = 1f / m_RateOverTime;
					if (emitFor - s.nextEmit > m_StartLifetime + step) s.nextEmit += (float)Math.Floor((emitFor - s.nextEmit - m_StartLifetime) / step) * step;
					for (; s.nextEmit <= emitFor; s.nextEmit += step) Spawn(dt - s.nextEmit);
					s.nextEmit -= emitFor;
				}
				s.elapsed += dt;
				if (m_Looping) s.elapsed %= m_Duration;
				else if (s.elapsed >= m_Duration) { s.emitting = false; s.elapsed = m_Duration; }
			}
			if (s.playing && !s.emitting && s.particles.Count == 0) s.playing = false;
		}
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
		internal override string DefaultShader => "Particles/Standard Unlit";
	}

	// ---- Animation: clips have a length and events (AnimationEvent, sent with SendMessage when their time passes). ----

	public sealed class AnimationEvent
	{
		public string functionName = "";
		public float time;
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
	}

	public sealed class AnimationClip : Object
	{
		AnimationEvent[] m_Events = new AnimationEvent[0];

		public AnimationClip() { }

		// Seconds. Unity computes it from the clip's curves; with no curves here it is set directly.
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public AnimationEvent[] events { get => (AnimationEvent[])m_Events.Clone(); set => m_Events = value != null ? (AnimationEvent[])value.Clone() : new AnimationEvent[0]; }
		public void AddEvent(AnimationEvent evt)
		{
			var l = new List<AnimationEvent>(m_Events) { evt };
			l.Sort((a, b) => a.time.CompareTo(b.time));
			m_Events = l.ToArray();
		}

		// Sends the events whose time lies in (from, to] (from < 0 includes events at time 0).
		internal void Fire(GameObject target, float from, float to)
		{
			foreach (AnimationEvent e in m_Events)
			{
				if (e.time <= from || e.time > to || string.IsNullOrEmpty(e.functionName)) continue;
				// Only stringParameter is ever passed, and floatParameter and intParameter are
				// never sent. This is unlike Unity, which passes whichever parameter the receiving
				// method takes, including the AnimationEvent itself.
				if (!string.IsNullOrEmpty(e.stringParameter)) target.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
				else target.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// The controller's states are its clips: a state (or a trigger) named like a clip plays that clip. Unity builds
	// controllers in the editor; here the scene code builds them with this constructor.
	public class RuntimeAnimatorController : Object
	{
		AnimationClip[] m_Clips;
		public RuntimeAnimatorController(params AnimationClip[] clips) { m_Clips = clips ?? new AnimationClip[0]; }
		public AnimationClip[] animationClips => (AnimationClip[])m_Clips.Clone();
		internal AnimationClip Find(int hash) => Array.Find(m_Clips, c => c != null && Animator.StringToHash(c.name) == hash);
	}

	// A playing clip, advanced once per frame (Update) by its Animator or Animation.
	internal sealed class ClipPlayback
	{
		public AnimationClip clip;
		public float time = -1e-6f;
		public bool Advance(GameObject go, float dt)
		{
			float from = time;
			time = Math.Max(0f, time) + dt;
			clip.Fire(go, from, Math.Min(time, clip.length));
			return time < clip.length;
		}
	}

	public class Animator : Behaviour
	{
		sealed class State
		{
			public readonly HashSet<int> triggers = new HashSet<int>();
			public readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
			public readonly Dictionary<int, float> floats = new Dictionary<int, float>();
			public readonly Dictionary<int, int> ints = new Dictionary<int, int>();
			public ClipPlayback playing;
			public int stateHash;
		}

		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] float m_Speed = 1f;

		State S => PerInstance<Animator, State>.Of(this);

		public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
		public float speed { get => m_Speed; set => m_Speed = value; }

		// CRC-32 of the name, like Unity's.
		public static int StringToHash(string name)
		{
			byte[] b = System.Text.Encoding.UTF8.GetBytes(name ?? "");
			return (int)Crc.Compute(b, 0, b.Length);
		}

		// A trigger stays set until a state named like it plays (then it is used up) or it is reset.
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) { if (!TryPlay(id)) S.triggers.Add(id); }
		public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
		public void ResetTrigger(int id) => S.triggers.Remove(id);
		public void SetBool(string name, bool value) => S.bools[StringToHash(name)] = value;
		public void SetBool(int id, bool value) => S.bools[id] = value;
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public bool GetBool(int id) => S.triggers.Contains(id) || (S.bools.TryGetValue(id, out bool b) && b);
		public void SetFloat(string name, float value) => S.floats[StringToHash(name)] = value;
		public void SetFloat(int id, float value) => S.floats[id] = value;
		public float GetFloat(string name) => S.floats.TryGetValue(StringToHash(name), out float f) ? f : 0f;
		public void SetInteger(string name, int value) => S.ints[StringToHash(name)] = value;
		public void SetInteger(int id, int value) => S.ints[id] = value;
		public int GetInteger(string name) => S.ints.TryGetValue(StringToHash(name), out int i) ? i : 0;

		public void Play(string stateName) => Play(StringToHash(stateName));
		public void Play(int stateNameHash) { S.stateHash = stateNameHash; TryPlay(stateNameHash); }

		// Not Unity API: the state (clip) playing now, for reading back.
		public bool IsPlayingState(string stateName) => S.playing != null && S.stateHash == StringToHash(stateName);

		bool TryPlay(int hash)
		{
			AnimationClip clip = m_Controller != null ? m_Controller.Find(hash) : null;
			if (clip == null) return false;
			S.stateHash = hash;
			S.playing = new ClipPlayback { clip = clip };
			return true;
		}

		void Update()
		{
			State s = S;
			if (s.playing != null && !s.playing.Advance(gameObject, Time.deltaTime * m_Speed)) s.playing = null;
		}
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class Animation : Behaviour
	{
		sealed class State { public ClipPlayback playing; }

		[SerializeField] AnimationClip m_Animation;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] bool m_PlayAutomatically = true;

		State S => PerInstance<Animation, State>.Of(this);

		public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
		public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }
		public bool isPlaying => S.playing != null;
		public bool IsPlaying(string name) => S.playing != null && S.playing.clip.name == name;

		public void AddClip(AnimationClip clip, string newName)
		{
			var named = new AnimationClip { name = newName, length = clip.length, frameRate = clip.frameRate, events = clip.events };
			m_Animations = new List<AnimationClip>(m_Animations) { named }.ToArray();
		}
		public AnimationClip GetClip(string name) => Array.Find(m_Animations, c => c != null && c.name == name) ?? (m_Animation != null && m_Animation.name == name ? m_Animation : null);
		public int GetClipCount() => m_Animations.Length;

		public bool Play() => Start(m_Animation);
		/// <summary>
		/// The PlayMode argument is ignored in this stub, and any clip already playing is simply
		/// replaced. In Unity, the mode chooses whether only animations on the same layer are
		/// stopped or all of them.
		/// </summary>
		public bool Play(PlayMode mode) => Start(m_Animation);
		public bool Play(string animation) => Start(GetClip(animation));
		/// <summary>
		/// The PlayMode argument is ignored here as well; Play(name) and this overload behave
		/// identically.
		/// </summary>
		public bool Play(string animation, PlayMode mode) => Start(GetClip(animation));
		public void Stop() => S.playing = null;
		public void Stop(string name) { if (IsPlaying(name)) S.playing = null; }

		bool Start(AnimationClip c)
		{
			if (c == null) return false;
			S.playing = new ClipPlayback { clip = c };
			return true;
		}

		void OnEnable() { if (m_PlayAutomatically && S.playing == null) Play(); }
		void OnDisable() => Stop();

		void Update()
		{
			State s = S;
			if (s.playing != null && !s.playing.Advance(gameObject, Time.deltaTime)) s.playing = null;
		}
	}

	// ---- Immediate-mode GUI: nothing is drawn. OnGUI is sent once a frame as the repaint pass (outside it the current
	// event is a layout pass); GUI and GUILayout keep what that pass laid out (GUI.texts) and answer a button pressed
	// through GUI.Press once, in the next pass. ----

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8 }

	public sealed class Event
	{
		public EventType type { get; set; } = EventType.Layout;
		public static Event current { get; set; } = new Event();
	}

	public sealed class GUILayoutOption { GUILayoutOption() { } }

	public class GUI
	{
		public delegate void WindowFunction(int id);

		/// <summary>Non-Unity: the boxes, windows, labels and [buttons] of the last OnGUI pass, in order.</summary>
		public static readonly List<string> texts = new List<string>();
		static string s_Pressed;

		static GUI() { Engine.Resetting += () => { texts.Clear(); s_Pressed = null; }; }

		/// <summary>Non-Unity: the player presses the IMGUI button with that text; it answers true in the next pass.</summary>
		public static void Press(string text) { s_Pressed = text; }

		internal static void Repaint(Action pass)
		{
			texts.Clear();
			Event.current.type = EventType.Repaint;
			try { pass(); }
			finally { Event.current.type = EventType.Layout; }
		}

		internal static void Add(string text) { if (!string.IsNullOrEmpty(text)) texts.Add(text); }

		internal static bool Pressed(string text)
		{
			Add("[" + text + "]");
			if (s_Pressed != text) return false;
			s_Pressed = null;
			return true;
		}

		public static void Box(Rect position, string text) { Add(text); }
		public static void DragWindow(Rect position) { }
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Add(text); }
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Pressed(text);
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		/// <summary>
		/// The scroll position comes back unchanged in this stub, unlike Unity, where it follows
		/// the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUI.Add(text);
			func(id);
			return screenRect;
		}
	}
}
