// Stand-in for the engine's plain components and assets: Camera, Renderer, Material, Rigidbody, BoxCollider,
// AudioSource, AudioClip, Texture, Texture2D, CrashReport. They hold values; nothing is drawn or simulated.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
	}

	public class Renderer : Component
	{
		private Material m_material;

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

	/// <summary>Takes touches; on a panel's root, every touch of the screen (NGUI's full-screen collider).</summary>
	public class BoxCollider : Component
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
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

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
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}

		/// <summary>True for PNG data.</summary>
		public bool LoadImage(byte[] data)
		{
			return data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P';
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
}
