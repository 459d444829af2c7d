// Stand-in for the engine's plain components and assets: Camera, Renderer, Material, Rigidbody, AudioSource,
// AudioClip, Texture, Texture2D, CrashReport, SystemInfo. They hold values; nothing is drawn or simulated.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 1f;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")) ?? Object.FindObjectOfType<Camera>(); }
		}
	}

	public class Renderer : Component
	{
		private Material m_material;

		public bool enabled = true;
		public int sortingOrder;
		public Material sharedMaterial = new Material();

		/// <summary>This renderer's own copy of the shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (m_material == null)
				{
					m_material = new Material(sharedMaterial);
					sharedMaterial = m_material;
				}
				return m_material;
			}
			set { m_material = sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public int renderQueue = 2000;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;

		public void AddForce(Vector3 force)
		{
			velocity += force / mass;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void PlayOneShot(AudioClip c, float volumeScale = 1f)
		{
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public enum TextureFormat
	{
		ARGB32 = 5,
		RGBA32 = 4,
		RGB24 = 3,
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
		{
		}

		/// <summary>Reads the size from PNG data; other data keeps the size.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P')
				return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		public void Apply()
		{
		}
	}

	public sealed class CrashReport
	{
		private static CrashReport[] s_reports = new CrashReport[0];

		public string text;
		public DateTime time;

		public static CrashReport[] reports
		{
			get { return s_reports; }
		}

		public static void RemoveAll()
		{
			s_reports = new CrashReport[0];
		}

		/// <summary>Host API: a crash the next run finds in reports.</summary>
		public static void Add(string text, DateTime time)
		{
			CrashReport[] reports = new CrashReport[s_reports.Length + 1];
			s_reports.CopyTo(reports, 0);
			reports[s_reports.Length] = new CrashReport { text = text, time = time };
			s_reports = reports;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; } = "device-0001";
		public static string deviceModel { get; set; } = "Stand-in Phone";
		public static string deviceName { get; set; } = "stand-in";
		public static string operatingSystem { get; set; } = "Android OS 10";
	}
}
