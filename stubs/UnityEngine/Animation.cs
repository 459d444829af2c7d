// Stand-in for the engine's legacy Animation: any clip name plays for the clip's length (default 1 s),
// firing the clip's events; there is no pose to sample.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate,
		BasedOnRenderers,
	}

	public enum PlayMode
	{
		StopSameLayer,
	}

	public class AnimationEvent
	{
		public string functionName;
		public float time;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		private readonly List<AnimationEvent> m_events = new List<AnimationEvent>();

		public float length = 1f;
		public WrapMode wrapMode;

		public AnimationEvent[] events
		{
			get { return m_events.ToArray(); }
			set { m_events.Clear(); m_events.AddRange(value); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			m_events.Add(evt);
		}
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> m_states = new List<AnimationState>();
		private AnimationClip m_clip;

		public WrapMode wrapMode;
		public AnimationCullingType cullingType;

		/// <summary>Starts with a default clip named after its object.</summary>
		public Animation()
		{
			// Unity's Animation has no clip until one is assigned; here every instance starts with
			// one.
			clip = new AnimationClip { name = gameObject != null ? gameObject.name : "Take 001" };
		}

		public AnimationClip clip
		{
			get { return m_clip; }
			set
			{
				m_clip = value;
				if (value != null && GetState(value.name) == null)
					NewState(value, value.name);
			}
		}

		public bool isPlaying
		{
			get { return m_states.Any(s => s.enabled); }
		}

		private AnimationState GetState(string name)
		{
			return m_states.FirstOrDefault(s => s.name == name);
		}

		/// <summary>The named state; an unknown name gets a new 1 s clip.</summary>
		public AnimationState this[string name]
		{
			// Unity returns null for a name that has no state instead.
			get { return GetState(name) ?? NewState(new AnimationClip { name = name }, name); }
		}

		private AnimationState NewState(AnimationClip c, string name)
		{
			AnimationState s = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
			m_states.Add(s);
			return s;
		}

		public void AddClip(AnimationClip c, string newName)
		{
			AnimationState s = GetState(newName);
			if (s != null)
				s.clip = c;
			else
				NewState(c, newName);
		}

		public bool Play()
		{
			return m_clip != null && Play(m_clip.name);
		}

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			// Always reports success, even for a name with no clip, where Unity returns false; the
			// mode argument is ignored.
			AnimationState s = this[animation];
			foreach (AnimationState o in m_states)
			{
				if (o != s)
				{
					o.enabled = false;
					o.time = 0f;
				}
			}
			s.enabled = true;
			return true;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = GetState(name);
			return s != null && s.enabled;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in m_states)
				s.time = 0f;
		}

		public void Rewind(string name)
		{
			this[name].time = 0f;
		}

		/// <summary>
		/// Does nothing here; Unity samples the current pose onto the object.
		/// </summary>
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.ToArray().GetEnumerator();
		}

		/// <summary>Advances playing states by Time.deltaTime, firing clip events passed over.</summary>
		private void Update()
		{
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.enabled)
					continue;
				float from = s.time;
				s.time += Time.deltaTime * s.speed;
				foreach (AnimationEvent e in s.clip.events)
				{
					if (e.time > from && e.time <= s.time || from == 0f && e.time == 0f)
						gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
				}
				if (s.time < s.length)
					continue;
				// PingPong wraps forward like Loop here, while Unity plays it back and forth.
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong)
					s.time -= s.length;
				else if (s.wrapMode != WrapMode.ClampForever)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}
	}
}
