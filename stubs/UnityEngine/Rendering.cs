// Stand-in for UnityEngine (values): renderers, meshes, materials, shaders, textures. They keep their values; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material sharedMaterial;
		// Like Unity, the first read gives the renderer its own copy of the shared material (a plain one if it has none).
		public Material material {
			get { if (sharedMaterial == null || sharedMaterial.owner != this) sharedMaterial = new Material(sharedMaterial) { owner = this }; return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer {
		public float time = 5f, startWidth = 1f, endWidth = 1f;
	}

	public class MeshFilter : Component {
		Mesh shared;
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		/// <summary>
		/// Returns the shared mesh itself, creating one only when there is none, unlike Unity,
		/// whose first read of mesh gives the filter its own copy of an assigned shared mesh.
		/// </summary>
		public Mesh mesh { get { return shared ??= new Mesh(); } set { shared = value; } }
	}

	public class Mesh : Object {
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		internal bool dynamic;
		public Bounds bounds;
		public int vertexCount { get { return verts.Length; } }
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public int[] triangles {
			get { return (int[])tris.Clone(); }
			set {
				foreach (int i in value) if (i < 0 || i >= verts.Length) throw new UnityException("Mesh.triangles: index " + i + " is out of bounds (" + verts.Length + " vertices)");
				tris = (int[])value.Clone();
				RecalculateBounds();
			}
		}
		public void Clear() { verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0]; bounds = new Bounds(); }
		public void MarkDynamic() { dynamic = true; }
		/// <summary>
		/// Does nothing here, unlike Unity, which reorders the mesh's vertex and index data for
		/// faster rendering.
		/// </summary>
		public void Optimize() { }
		public void RecalculateBounds() {
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() {
			norms = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 a = verts[tris[i]], n = Vector3.Cross(verts[tris[i + 1]] - a, verts[tris[i + 2]] - a);
				norms[tris[i]] += n; norms[tris[i + 1]] += n; norms[tris[i + 2]] += n;
			}
			for (int i = 0; i < norms.Length; i++) norms[i] = norms[i].normalized;
		}
	}

	public class Shader : Object {
		/// <summary>
		/// Always returns a new shader with the given name, unlike Unity, which returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		internal Renderer owner;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { if (source == null) { shader = Shader.Find("Standard"); name = "Default-Material"; return; } shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name + " (Instance)"; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object {
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture {
		Color[] pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[width * height];
		}
		Color Stored(Color c) {
			return format switch { TextureFormat.RGB24 => new Color(c.r, c.g, c.b, 1f), TextureFormat.Alpha8 => new Color(1f, 1f, 1f, c.a), _ => c };
		}
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = Stored(c); }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) {
			if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels: " + colors.Length + " colors for " + pixels.Length + " pixels");
			for (int i = 0; i < colors.Length; i++) pixels[i] = Stored(colors[i]);
		}
		/// <summary>
		/// Does nothing here, unlike Unity, which uploads the changed pixels to the graphics card,
		/// so pixel reads never depend on calling it.
		/// </summary>
		public void Apply() { }
		// Nothing is drawn, so the screen is the camera's blank (black) picture.
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}
		public byte[] EncodeToPNG() {
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3;
			byte[] raw = new byte[(width * bpp + 1) * height];
			int k = 0;
			for (int y = height - 1; y >= 0; y--) {
				raw[k++] = 0;
				for (int x = 0; x < width; x++) {
					Color32 c = pixels[y * width + x];
					raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b;
					if (alpha) raw[k++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data) {
			byte[] head = new byte[8];
			BigEndian(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte b in data) crc = Crc(crc, b);
			byte[] tail = new byte[4];
			BigEndian(tail, 0, crc ^ 0xFFFFFFFF);
			s.Write(head); s.Write(data); s.Write(tail);
		}
		static uint Crc(uint crc, byte b) {
			crc ^= b;
			for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}
}
