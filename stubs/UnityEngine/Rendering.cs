// Stand-in for UnityEngine (Unity 4): renderers, sprites, materials, textures and text (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Renderer : Component {
		[SerializeField] private bool m_Enabled = true;
		private Material m_Material;
		[NonSerialized] private bool m_MaterialIsInstance;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineState.RefreshComponent(this);
			}
		}

		internal override bool IsEnabledSelf() { return m_Enabled; }

		// A copy of the shared material made for this renderer on first access.
		public Material material {
			get {
				if (!m_MaterialIsInstance && m_Material != null) {
					Material instance = new Material(m_Material);
					instance.name = m_Material.name + " (Instance)";
					m_Material = instance;
					m_MaterialIsInstance = true;
				}
				return m_Material;
			}
			set {
				m_Material = value;
				m_MaterialIsInstance = true;
			}
		}

		public Material sharedMaterial {
			get { return m_Material; }
			set {
				m_Material = value;
				m_MaterialIsInstance = false;
			}
		}

		internal void SetDefaultMaterial(Material shared) {
			m_Material = shared;
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class SpriteRenderer : Renderer {
		private static Material defaultMaterial;

		private Sprite m_Sprite;
		private Color m_Color = Color.white;

		public SpriteRenderer() {
			if (defaultMaterial == null) {
				defaultMaterial = new Material(Shader.Find("Sprites/Default"));
				defaultMaterial.name = "Sprites-Default";
			}
			SetDefaultMaterial(defaultMaterial);
		}

		public Sprite sprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

		// The sprite's bounds under the transform, as an axis-aligned box.
		public override Bounds bounds {
			get {
				if (m_Sprite == null) return base.bounds;
				Bounds local = m_Sprite.bounds;
				Vector3 min = local.min, max = local.max;
				Transform t = transform;
				Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
				world.Encapsulate(t.TransformPoint(new Vector3(max.x, min.y, min.z)));
				world.Encapsulate(t.TransformPoint(new Vector3(min.x, max.y, min.z)));
				world.Encapsulate(t.TransformPoint(new Vector3(max.x, max.y, min.z)));
				if (max.z != min.z) {
					world.Encapsulate(t.TransformPoint(new Vector3(min.x, min.y, max.z)));
					world.Encapsulate(t.TransformPoint(new Vector3(max.x, max.y, max.z)));
				}
				return world;
			}
		}
	}

	public sealed class ParticleSystemRenderer : Renderer {
	}

	// A blank sprite with its pivot at the centre: a name, a size in world units and a blank texture.
	public sealed class Sprite : Object {
		private readonly Texture2D m_Texture;
		private readonly Vector2 m_Size;

		internal Sprite(string name, Texture2D texture, Vector2 size) {
			this.name = name;
			m_Texture = texture;
			m_Size = size;
		}

		public Texture2D texture { get { return m_Texture; } }

		// Local bounds around the pivot.
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Size.x, m_Size.y, 0f)); } }
	}

	public sealed class Shader : Object {
		private Shader() {
		}

		// Every shader name is known here; the shader draws nothing.
		public static Shader Find(string name) {
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object {
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader;

		// Named after its shader, as in Unity.
		public Material(Shader shader) {
			this.shader = shader;
			if (shader != null) name = shader.name;
			colors["_Color"] = Color.white;
		}

		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			foreach (KeyValuePair<string, float> p in source.floats) floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Color> p in source.colors) colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in source.textures) textures[p.Key] = p.Value;
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public float GetFloat(string propertyName) {
			float v;
			return floats.TryGetValue(propertyName, out v) ? v : 0f;
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		public Color GetColor(string propertyName) {
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName) {
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
	}

	public class Texture : Object {
		public virtual int width { get { return 0; } set { } }
		public virtual int height { get { return 0; } set { } }
	}

	// A blank texture: a size and no pixels.
	public sealed class Texture2D : Texture {
		private int m_Width;
		private int m_Height;

		public Texture2D(int width, int height) {
			m_Width = width;
			m_Height = height;
		}

		public override int width { get { return m_Width; } set { m_Width = value; } }
		public override int height { get { return m_Height; } set { m_Height = value; } }

		// Takes the size from a PNG header; other data leaves the texture as it is.
		internal bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
			m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class TextAsset : Object {
		private readonly string m_Text;

		internal TextAsset(string text) {
			m_Text = text ?? "";
		}

		public override string ToString() { return m_Text; }
	}

	public sealed class TextMesh : Component {
		public string text = "";
	}

	public sealed class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// The transform's x and y are viewport coordinates and its scale a fraction of the screen, plus the inset in pixels.
		internal Rect GetScreenRect() {
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, s.x * Screen.width + pixelInset.width, s.y * Screen.height + pixelInset.height);
		}

		internal bool HitTest(Vector3 screenPosition) {
			return GetScreenRect().Contains(screenPosition);
		}
	}

	// Immediate-mode GUI: holds its state; draws nothing, but keeps what the last frame's OnGUI calls drew.
	public static class GUI {
		public static Color color = Color.white;
		public static int depth;

		internal static readonly List<GUIDrawing> drawn = new List<GUIDrawing>();

		public static void DrawTexture(Rect position, Texture image) {
			drawn.Add(new GUIDrawing(position, image, color, depth));
		}
	}
}
