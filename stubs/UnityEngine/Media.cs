// Stand-in for UnityEngine (Unity engine): audio and video with no output — AudioSource, AudioClip, AudioListener
// (UnityEngine) and VideoPlayer, VideoClip (UnityEngine.Video). Playback runs in simulated unscaled time: a source plays
// until its clip's length has passed (for ever when the clip has no length, e.g. a blank placeholder) or it is stopped;
// a video is prepared on the next frame and ends (loopPointReached) after its length (read from an MP4's header;
// 1 s when unknown).
using System;
using System.IO;
using UnityEngine.Video;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }

		public int samples { get; private set; }
		public int frequency { get; private set; } = 44100;
		public int channels { get; private set; } = 1;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		/// <summary>
		/// The stream argument is ignored and no sample data is kept in this stub; Unity's Create
		/// with stream set makes a streamed clip.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = Math.Max(0, lengthSamples), channels = channels, frequency = frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		// Pauses every audio source while set.
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		sealed class State { public bool playing, paused; public float position, stamp; }

		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_Mute;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] float m_SpatialBlend;
		[SerializeField] int m_Priority = 128;
		[SerializeField] bool m_BypassReverbZones;
		[SerializeField] bool m_IgnoreListenerVolume;

		State S => PerInstance<AudioSource, State>.Of(this);

		public AudioClip clip
		{
			get => m_Clip;
			set { if (value != m_Clip) { Stop(); m_Clip = value; } }
		}
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool mute { get => m_Mute; set => m_Mute = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
		public int priority { get => m_Priority; set => m_Priority = Mathf.Clamp(value, 0, 256); }
		public bool bypassReverbZones { get => m_BypassReverbZones; set => m_BypassReverbZones = value; }
		public bool ignoreListenerVolume { get => m_IgnoreListenerVolume; set => m_IgnoreListenerVolume = value; }

		public bool isPlaying { get { Advance(); return S.playing && !S.paused; } }
		public float time
		{
			get { Advance(); return Math.Max(0f, S.position); }
			set { Advance(); S.position = Math.Max(0f, value); }
		}

		public void Play() => Start(0f);
		public void PlayDelayed(float delay) => Start(Math.Max(0f, delay));
		public void Stop() { State s = S; s.playing = s.paused = false; s.position = 0f; }
		public void Pause() { Advance(); if (S.playing) S.paused = true; }
		public void UnPause() { Advance(); S.paused = false; }

		// As in Unity: a source set to play on awake starts when it becomes enabled and active; disabling stops it.
		void OnEnable() { if (m_PlayOnAwake) Play(); }
		void OnDisable() => Stop();

		void Start(float delay)
		{
			Advance();
			if (m_Clip == null || !isActiveAndEnabled) return;
			State s = S;
			s.playing = true; s.paused = false; s.position = -delay;
		}

		// Brings playback up to the current unscaled time.
		void Advance()
		{
			State s = S;
			float now = Time.unscaledTime, dt = now - s.stamp;
			s.stamp = now;
			if (!s.playing) return;
			if (!isActiveAndEnabled) { Stop(); return; }
			if (dt <= 0f || s.paused || AudioListener.pause) return;
			// A negative pitch advances the position just as a positive one does in this stub; in
			// Unity a negative pitch plays the clip backwards.
			s.position += dt * Math.Abs(m_Pitch);
			float len = m_Clip != null ? m_Clip.length : 0f;
			if (len > 0f && s.position >= len)
			{
				if (m_Loop) s.position %= len;
				else Stop();
			}
		}
	}
}

namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip = 0, Url = 1 }
	public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

	public sealed class VideoClip : Object
	{
		VideoClip() { }
		public string originalPath { get; internal set; } = "";
		public double length { get; internal set; }
		public double frameRate { get; internal set; } = 30;
		public uint width { get; internal set; }
		public uint height { get; internal set; }
	}

	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public delegate void ErrorEventHandler(VideoPlayer source, string message);

		sealed class State
		{
			public bool preparing, prepared, playing, paused, playAfterPrepare;
			public double time, length;
			public int width, height;
			public Texture2D texture;
		}

		[SerializeField] VideoSource m_Source = VideoSource.VideoClip;
		[SerializeField] VideoClip m_Clip;
		[SerializeField] string m_Url = "";
		[SerializeField] bool m_Looping;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] VideoRenderMode m_RenderMode = VideoRenderMode.MaterialOverride;

		[field: NonSerialized] public event EventHandler prepareCompleted;
		[field: NonSerialized] public event EventHandler started;
		[field: NonSerialized] public event EventHandler loopPointReached;
		[field: NonSerialized] public event ErrorEventHandler errorReceived;

		State S => PerInstance<VideoPlayer, State>.Of(this);

		public VideoSource source { get => m_Source; set { if (value != m_Source) Stop(); m_Source = value; } }
		public VideoClip clip { get => m_Clip; set { if (value != m_Clip) Stop(); m_Clip = value; } }
		public string url { get => m_Url; set { if (value != m_Url) Stop(); m_Url = value ?? ""; m_Source = VideoSource.Url; } }
		public bool isLooping { get => m_Looping; set => m_Looping = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		public VideoRenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }

		public bool isPrepared => S.prepared;
		public bool isPlaying => S.playing && !S.paused;
		public bool isPaused => S.paused;
		public double time { get => S.time; set => S.time = Math.Max(0, Math.Min(value, S.length)); }
		public double length => S.length;
		/// <summary>
		/// Always 30 in this stub, and frame and frameCount are derived from it; Unity reports the
		/// frame rate of the prepared source.
		/// </summary>
		public double frameRate => 30;
		public long frame => (long)(S.time * frameRate);
		public ulong frameCount => (ulong)(S.length * frameRate);
		public uint width => (uint)S.width;
		public uint height => (uint)S.height;
		public Texture texture => S.prepared ? S.texture : null;

		public void Prepare()
		{
			State s = S;
			if (s.prepared || s.preparing) return;
			s.preparing = true;
		}

		public void Play()
		{
			State s = S;
			if (s.prepared)
			{
				bool was = s.playing && !s.paused;
				if (!s.playing && s.time >= s.length) s.time = 0;
				s.playing = true; s.paused = false;
				if (!was) started?.Invoke(this);
				return;
			}
			s.playAfterPrepare = true;
			Prepare();
		}

		public void Pause()
		{
			State s = S;
			if (s.prepared) { s.playing = true; s.paused = true; }
			else { s.playAfterPrepare = false; Prepare(); }
		}

		public void Stop()
		{
			State s = S;
			s.preparing = s.prepared = s.playing = s.paused = s.playAfterPrepare = false;
			s.time = 0;
			s.texture = null;
		}

		void OnEnable()
		{
			if (m_PlayOnAwake && (m_Source == VideoSource.Url ? m_Url.Length > 0 : m_Clip != null)) Play();
		}
		void OnDisable() => Stop();

		// Preparing ends on the next frame; playback advances in unscaled time.
		void Update()
		{
			State s = S;
			if (s.preparing)
			{
				s.preparing = false;
				string error = Open(s);
				if (error != null) { s.playAfterPrepare = false; errorReceived?.Invoke(this, error); return; }
				s.prepared = true;
				prepareCompleted?.Invoke(this);
				if (s.playAfterPrepare && s.prepared) { s.playAfterPrepare = false; s.playing = true; started?.Invoke(this); }
				return;
			}
			if (s.prepared && s.playing && !s.paused)
			{
				s.time += Time.unscaledDeltaTime;
				if (s.time >= s.length)
				{
					if (m_Looping) s.time -= s.length;
					else { s.time = s.length; s.playing = false; }
					loopPointReached?.Invoke(this);
				}
			}
		}

		// Reads the source's length and size; an error message when it cannot be opened.
		string Open(State s)
		{
			s.length = 0; s.width = s.height = 0;
			if (m_Source == VideoSource.VideoClip)
			{
				if (m_Clip == null) return "No video clip";
				s.length = m_Clip.length; s.width = (int)m_Clip.width; s.height = (int)m_Clip.height;
			}
			else if (string.IsNullOrEmpty(m_Url)) return "No URL";
			else
			{
				string path = m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(m_Url).LocalPath : m_Url;
				// A URL with any other scheme is not read in this stub, so it prepares with the
				// fallback length of 1 s and a 1 by 1 texture; Unity streams such URLs.
				if (!path.Contains("://"))
				{
					if (!File.Exists(path)) return "Can't open " + m_Url;
					ReadMp4(File.ReadAllBytes(path), s);
				}
			}
			if (s.length <= 0) s.length = 1.0;
			// The texture is only a blank of the source's size, and no frames are decoded or drawn
			// into it in this stub, whatever renderMode says; Unity renders each video frame.
			s.texture = new Texture2D(Math.Max(1, s.width), Math.Max(1, s.height));
			return null;
		}

		// Duration from the movie header ('mvhd') and the picture size from the first track header ('tkhd') that has one.
		static void ReadMp4(byte[] d, State s)
		{
			for (int p = 4; p + 100 < d.Length; p++)
			{
				if (d[p] == 'm' && d[p + 1] == 'v' && d[p + 2] == 'h' && d[p + 3] == 'd' && s.length <= 0)
				{
					bool v1 = d[p + 4] == 1;
					double scale = U32(d, p + (v1 ? 24 : 16));
					double dur = v1 ? (double)U32(d, p + 28) * 4294967296.0 + U32(d, p + 32) : U32(d, p + 20);
					if (scale > 0) s.length = dur / scale;
				}
				else if (d[p] == 't' && d[p + 1] == 'k' && d[p + 2] == 'h' && d[p + 3] == 'd' && s.width == 0)
				{
					int o = p + (d[p + 4] == 1 ? 92 : 80);
					s.width = (int)(U32(d, o) >> 16); s.height = (int)(U32(d, o + 4) >> 16);
				}
			}
		}
		static uint U32(byte[] d, int o) => (uint)((d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]);
	}
}
