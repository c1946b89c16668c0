// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, audio clips, animations,
// particles, colliders, cameras and text meshes. Nothing is drawn or heard: they keep their state, a clip
// has a length and plays for it, and colliders have bounds for hit tests and ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private Material m_SharedMaterial;
		[NonSerialized]
		private Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>A unit box around the object, scaled by it: the stand-in for its mesh or sprite.</summary>
		public Bounds bounds { get { return UnitBounds(transform); } }

		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					// The copy keeps the shared material's name, whereas Unity names the instance
					// after it with " (Instance)" added.
					m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
				}
				return m_Material;
			}
		}

		internal static Bounds UnitBounds(Transform t)
		{
			Vector3 s = t.lossyScale;
			return new Bounds(t.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader))
			{
				// An unknown name gives a new, empty shader that is cached under that name, so
				// Find never returns null here; Unity returns null for a shader it cannot find.
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		internal Material()
		{
			m_Properties["_Color"] = Color.white;
			m_Properties["_MainTex"] = null;
		}

		internal Material(Material source)
		{
			m_Properties = new Dictionary<string, object>(source.m_Properties);
			shader = source.shader;
			name = source.name;
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// <summary>
		/// The property has no setter, and nothing here writes the _MainTex_Scale key, so it always
		/// gives (1, 1); in Unity it can be set.
		/// </summary>
		public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", new Vector2(1f, 1f)); } }

		private T Get<T>(string key, T fallback)
		{
			object value;
			return m_Properties.TryGetValue(key, out value) && value is T ? (T)value : fallback;
		}

		/// <summary>
		/// Only keys stored on this material count (a new one starts with _Color and _MainTex), not
		/// the properties its shader declares, which are what Unity checks.
		/// </summary>
		public bool HasProperty(string propertyName) { return m_Properties.ContainsKey(propertyName); }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.clear); }
		public void SetColor(string propertyName, Color color) { m_Properties[propertyName] = color; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture texture) { m_Properties[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_Offset", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Properties[propertyName + "_Offset"] = offset; }
	}

	public class Texture : Object
	{
		[SerializeField]
		protected int m_Width;
		[SerializeField]
		protected int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		[SerializeField]
		private TextureFormat m_Format;

		internal Texture2D() { }

		/// <summary>A blank image of the size (every channel 0); mipmaps are not kept.</summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Format = format;
		}

		/// <summary>Reads the rectangle of RenderTexture.active: nothing is drawn there, so the image stays blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		/// <summary>The image as a PNG file: 8-bit RGB for RGB24, RGBA for the other formats.</summary>
		public byte[] EncodeToPNG()
		{
			return PngEncoder.EncodeBlank(m_Width, m_Height, m_Format != TextureFormat.RGB24);
		}
	}

	public class TextAsset : Object
	{
		private readonly string m_Text;

		internal TextAsset(string text) { m_Text = text; }

		public string text { get { return m_Text; } }
	}

	public class AudioClip : Object
	{
		[SerializeField]
		internal float m_Length = 1f;

		public float length { get { return m_Length; } }
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public class AnimationClip : Object
	{
		[SerializeField]
		internal float m_Length = 1f;
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public float length { get { return m_Length; } }

		public void AddEvent(AnimationEvent evt)
		{
			m_Events.Add(evt);
		}
	}

	public class AnimationState
	{
		internal AnimationClip m_Clip;
		internal bool m_Playing;

		public float length { get { return m_Clip.length; } }
		public float speed { get; set; }
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class Animation : Behaviour
	{
		[SerializeField]
		private AnimationClip m_Clip;
		[SerializeField]
		private List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField]
		private WrapMode m_WrapMode = WrapMode.Default;
		[NonSerialized]
		private Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		[NonSerialized]
		private Queue<string> m_Queued = new Queue<string>();

		/// <summary>The default clip; a blank one-second clip where none was authored.</summary>
		public AnimationClip clip
		{
			get
			{
				if (m_Clip == null)
				{
					m_Clip = GetClip(gameObject.name);
				}
				return m_Clip;
			}
		}

		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public AnimationState this[string name] { get { return State(name); } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States.Values)
				{
					if (s.m_Playing)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>The clip of that name; a blank one-second clip where none was authored.</summary>
		public AnimationClip GetClip(string name)
		{
			AnimationClip found = m_Clips.Find(c => c != null && c.name == name);
			if (found == null)
			{
				found = new AnimationClip();
				found.name = name;
				m_Clips.Add(found);
			}
			return found;
		}

		private AnimationState State(string name)
		{
			AnimationState state;
			if (!m_States.TryGetValue(name, out state))
			{
				state = new AnimationState();
				state.m_Clip = GetClip(name);
				state.speed = 1f;
				state.wrapMode = m_WrapMode;
				m_States[name] = state;
			}
			return state;
		}

		public bool Play()
		{
			return Play(clip.name);
		}

		/// <summary>
		/// Any name plays: an unknown one gets a blank one-second clip and true is returned, where
		/// Unity returns false for an animation it does not have.
		/// </summary>
		public bool Play(string animation)
		{
			foreach (AnimationState s in m_States.Values)
			{
				s.m_Playing = false;
			}
			AnimationState state = State(animation);
			state.time = 0f;
			state.m_Playing = true;
			return true;
		}

		public void PlayQueued(string animation)
		{
			if (isPlaying)
			{
				m_Queued.Enqueue(animation);
			}
			else
			{
				Play(animation);
			}
		}

		public void Stop()
		{
			m_Queued.Clear();
			foreach (AnimationState s in m_States.Values)
			{
				s.m_Playing = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = State(name);
			state.m_Playing = false;
			state.time = 0f;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state;
			return m_States.TryGetValue(name, out state) && state.m_Playing;
		}

		internal override void Tick(float deltaTime)
		{
			foreach (AnimationState s in new List<AnimationState>(m_States.Values))
			{
				if (!s.m_Playing)
				{
					continue;
				}
				float before = s.time;
				s.time += deltaTime * s.speed;
				foreach (AnimationEvent e in s.m_Clip.m_Events.ToArray())
				{
					if (e.time >= before && e.time < s.time)
					{
						Fire(e);
					}
				}
				if (s.time >= s.length)
				{
					// Every mode but Loop stops and rewinds at the end, so PingPong does not
					// reverse and ClampForever does not hold the last frame as in Unity.
					if (s.wrapMode == WrapMode.Loop)
					{
						s.time = s.length > 0f ? s.time % s.length : 0f;
					}
					else
					{
						s.m_Playing = false;
						s.time = 0f;
						if (m_Queued.Count > 0)
						{
							Play(m_Queued.Dequeue());
						}
					}
				}
			}
		}

		private void Fire(AnimationEvent e)
		{
			foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
			{
				System.Reflection.MethodInfo m = Engine.FindMethod(b.GetType(), e.functionName, 1) ?? Engine.FindMethod(b.GetType(), e.functionName, 0);
				if (m != null)
				{
					Engine.Invoke(m, b, m.GetParameters().Length == 1 ? new object[] { e } : null);
				}
			}
		}
	}

	public class ParticleSystem : Component
	{
		[SerializeField]
		private float m_Duration = 1f;
		[NonSerialized]
		private bool m_Playing;

		public bool enableEmission { get; set; }
		public bool isPlaying { get { return m_Playing; } }
		public float duration { get { return m_Duration; } }
		public float gravityModifier { get; set; }
		public Color startColor { get; set; }
		public float startDelay { get; set; }
		public float startLifetime { get; set; }
		public float startSize { get; set; }
		public float startSpeed { get; set; }
		public float time { get; set; }

		public ParticleSystem()
		{
			enableEmission = true;
			startColor = Color.white;
			startLifetime = 1f;
			startSize = 1f;
			startSpeed = 1f;
		}

		public void Emit(int count)
		{
		}

		public void Play()
		{
			m_Playing = true;
			time = 0f;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		internal override void Tick(float deltaTime)
		{
			if (m_Playing)
			{
				// While playing, time wraps every duration, so any system runs until Stop as a
				// looping one would; Unity stops a non-looping system after its duration. Emit
				// makes no particles.
				time = m_Duration > 0f ? (time + deltaTime) % m_Duration : 0f;
			}
		}
	}

	public class Collider : Component
	{
		[SerializeField]
		private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>A unit box around the object, scaled by it (a box collider has its own size).</summary>
		public virtual Bounds bounds { get { return Renderer.UnitBounds(transform); } }

		/// <summary>
		/// The ray is tested against the axis-aligned box of bounds, not the collider's shape, and
		/// only the hit point is set; Unity also fills in distance, normal and collider.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float d = bounds.Intersect(ray.m_Origin, ray.m_Direction);
			if (d < 0f || d > maxDistance)
			{
				return false;
			}
			hit.m_Point = ray.m_Origin + ray.m_Direction * d;
			return true;
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Vector3 lo = bounds.min, hi = bounds.max;
			return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center = Vector3.zero;
		[SerializeField]
		private Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(m_Size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(m_Center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
	}

	public class Collider2D : Behaviour
	{
		/// <summary>Whether the point lies in the unit square around the object, scaled by it.</summary>
		public bool OverlapPoint(Vector2 point)
		{
			Bounds b = Renderer.UnitBounds(transform);
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		[SerializeField]
		private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public int pointCount { get { return m_Points.Length; } }
		public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } }
	}

	public class PolygonCollider2D : Collider2D
	{
	}

	public class Camera : Behaviour
	{
		[SerializeField]
		private float m_OrthographicSize = 5f;

		/// <summary>The first enabled camera of the scene.</summary>
		public static Camera main
		{
			get
			{
				// The MainCamera tag is not checked, unlike Unity's Camera.main.
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
				{
					if (c.enabled)
					{
						return c;
					}
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		/// <summary>Screen pixels to world space through this orthographic camera; z is the depth in front of it.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = (position.x / Screen.width * 2f - 1f) * m_OrthographicSize * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * m_OrthographicSize;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}

		/// <summary>The render target of Render (null: the screen).</summary>
		public RenderTexture targetTexture { get; set; }

		/// <summary>Renders the camera now: nothing is drawn, so the target keeps a blank image.</summary>
		public void Render() { }
	}

	public class TextMesh : Component
	{
		[SerializeField]
		private string m_Text = string.Empty;

		public string text { get { return m_Text; } set { m_Text = value; } }
	}
}
