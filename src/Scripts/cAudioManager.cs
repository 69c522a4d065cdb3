/*
 * Central audio hub that plays one-shot and looped sounds, background music and ambient loops.
 * Awake copies the inspector lists into per-sound and per-track lookup dictionaries, creates a
 * pool of sound channels plus two ambient and two music AudioSources, and loads every configured
 * sound and music clip up front. Sounds go round-robin through the channel pool, and
 * m_SoundsPlayedOnChannel records which sound owns each channel, with eSound.COUNT marking a free
 * one. Music and ambient changes only set up a state and fade values; Update advances them each
 * frame, together with per-channel volume fades and the music queue. Start reads the enable flags
 * from player settings, and those flags decide whether Play calls reach the AudioSources at all.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class cAudioManager : MonoBehaviour
{
	/// <summary>
	/// Values from 0 up to COUNT are iterated by LoadCommonSounds, and COUNT itself is the "no
	/// sound" marker stored in m_SoundsPlayedOnChannel, so COUNT must stay the last entry.
	/// </summary>
	public enum eSound
	{
		NOT_SET = -1,

		BUTTON_PRESS,
		BUTTON_PRESS_NEGATIVE,
		CHECKPOINT_SPAWN,
		NEW_HIGHSCORE,
		SHAPE_LOCK,
		CHALLENGE_COMPLETE,
		CONTINUE_TIMER,
		SKIN_UNLOCKED,
		LEVEL_UP,
		FAIL,
		ROTATE_SHAPE,
		DROP,
		INITIAL_IMPACT,
		SCORE_TICK,
		SCORE_FINAL,
		SCORE_TO_XP,
		RESULTS_PRESENT_OPEN,
		SHAPE_SNAPPING_TO_LINE,
		CAT_IMPACT,
		CAT_IMPACT_2,
		CAT_IMPACT_3,

		COUNT /* DO NOT REMOVE - Number of all sounds */
	};
	//has to be always at e.g. 'impact_01, impact_02, ..'
	public enum eGroup
	{
		/// <summary>
		/// Sounds whose group is NONE are not put into any shuffle bag in Awake and can only be
		/// played by their own eSound value.
		/// </summary>
		NONE,
		CAT_IMPACT,
	};

	/// <summary>
	/// LoadMusic loads one clip for every value below COUNT, and it needs an m_MusicList entry for
	/// each of them.
	/// </summary>
	public enum eMusic
	{
		NOT_SET = -1,

		MAIN_MENU,

		COUNT
	};

	public enum eAmbient
	{
		NOT_SET = -1,

		COUNT
	};

	/// <summary>
	/// FADE_IN_OUT fades the current ambient to silence and unloads it before the new one is loaded
	/// and faded in; CROSS_FADE starts the new clip on the other ambient source while the old one
	/// fades down.
	/// </summary>
	public enum eAmbientTransitionType
	{
		FADE_IN_OUT,
		CROSS_FADE
	};

	[System.Serializable]
	public class cSoundClipInfo
	{
		[HideInInspector]
		public string name;
		public eSound sound;
		public eGroup group;
		[HideInInspector]
		public string filePath;
		public bool looped;
		public float delay;
		public bool UISound;
		/// <summary>
		/// Base volume; TryPlaySound multiplies it by any per-call volume, and ChangeSoundVolume
		/// uses it as the base for its target.
		/// </summary>
		public float volume = 1;
	}

	[System.Serializable]
	public class cMusicClipInfo
	{
		[HideInInspector]
		public string name;
		public eMusic music;
		[HideInInspector]
		public string filePath;
		public bool looped;
		public float volume = 1;
	}

	[System.Serializable]
	public class cAmbientClipInfo
	{
		[HideInInspector]
		public string name;
		public eAmbient ambient;
		[HideInInspector]
		public string filePath;
		public float volume = 1;
	}
	/// <summary>
	/// Runtime record of a loaded sound. Because it is a struct, each m_SoundsLoaded.Add stores a
	/// copy, so reusing m_TemporarySoundData for the next sound leaves earlier entries unchanged.
	/// </summary>
	struct cSoundData
	{
		public eSound m_Type;
		public bool m_bLoop;
		public AudioClip m_AudioClip;
		public float delay;
		public float volume;
	}

	/// <summary>
	/// Ambient entry that the state machine is heading toward; null means silence, and the FADE_OUT
	/// state uses this to choose between DONE and RELOAD once both sources are empty.
	/// </summary>
	private cAmbientClipInfo m_CurrentAmbient = null;

	/// <summary>
	/// Channel that PlaySound tries first; it wraps to 0 at m_AudioChannels.
	/// </summary>
	private int m_NextFreeChannel;
	/// <summary>
	/// Either 0 or 1, flipped with 1 - value to swap between the two music sources.
	/// </summary>
	private int m_CurrentMusicSource;

	/// <summary>
	/// Scratch struct shared by TryPlaySound and LoadCommonSounds; a failed TryGetValue resets it
	/// to default, so its clip becomes null.
	/// </summary>
	cSoundData m_TemporarySoundData;

	/// <summary>
	/// Index (0 or 1) of the ambient source treated as current; the other one is the incoming
	/// source during a cross-fade.
	/// </summary>
	int m_nActiveAmbient;
	/// <summary>
	/// Marks only the channels that PauseIngameSounds paused, so that unpausing leaves all other
	/// channels alone.
	/// </summary>
	bool[] m_ChannelAudioPaused;
	/// <summary>
	/// eSound playing on each channel, or COUNT when the channel is free.
	/// </summary>
	eSound[] m_SoundsPlayedOnChannel;
	AudioSource[] m_Channels = null;
	AudioSource[] m_Ambient = new AudioSource[2];

	eMusic m_CurrentMusic = eMusic.NOT_SET;
	bool m_bMusicEnabled = true;
	bool m_bSoundEnabled = true;
	AudioSource[] m_MusicSource = new AudioSource[2];

	/// <summary>
	/// Pending asynchronous ambient load; the RELOAD or CROSS_FADE state consumes it and then
	/// resets it to null.
	/// </summary>
	ResourceRequest m_AmbientRequest = null;

	/// <summary>
	/// While true, Update does not advance the ambient state machine.
	/// </summary>
	bool m_bSoundsPaused;

	Dictionary<eSound, cSoundData> m_SoundsLoaded = new Dictionary<eSound, cSoundData>();  //Initialized in LoadCommonSounds

	AudioClip[] m_Musiclips;

	[Header("List of audio clips used in the game")]
	public List<cSoundClipInfo> m_SoundsList = new List<cSoundClipInfo>();
	public List<cMusicClipInfo> m_MusicList = new List<cMusicClipInfo>();
	public List<cAmbientClipInfo> m_AmbientList = new List<cAmbientClipInfo>();


	/// <summary>
	/// Music fade values: the timer runs from 0 to 1 as a fraction of m_fCurrentMusicFadeTime, and
	/// the volume is interpolated from the start volume to the end volume.
	/// </summary>
	float m_fCurrentMusicFadeTime;
	float m_fMusicFadeTimer;
	float m_fMusicFadeStartVolume;
	float m_fMusicFadeEndVolume;

	/// <summary>
	/// Ambient fade values, used in the same 0-to-1 timer form as the music fade.
	/// </summary>
	float m_fCurrentAmbientFadeTime;
	float m_fAmbientFadeTimer;
	float m_fAmbientStartVolume;

	[Header("Music fade in/out global settings")]
	public bool m_MusicShouldFadeInOut = true;
	public float m_MusicFadeTime = 0.5f;

	/// <summary>
	/// Channel indices that Update lowers by 3 volume units per second and stops once they reach
	/// zero.
	/// </summary>
	private List<int> m_SoundsToFadeOut = new List<int>();

	/// <summary>
	/// Per-channel volume targets that Update moves toward at 3 units per second, in either
	/// direction.
	/// </summary>
	private List<sSoundFade> m_SoundsToFade = new List<sSoundFade>();

	private List<cIngameSound> m_IngameSounds = new List<cIngameSound>();

	/// <summary>
	/// Sounds grouped by eGroup, filled in Awake; TryPlayGroupSound draws from the bag for a group.
	/// </summary>
	public Dictionary<eGroup, cShuffleBag<cSoundClipInfo>> m_GroupDictionary = new Dictionary<eGroup, cShuffleBag<cSoundClipInfo>>();

	Dictionary<eSound, bool> m_SoundIsUsedInUI = new Dictionary<eSound, bool>();

	Dictionary<eSound, float> m_SoundIsDelayed = new Dictionary<eSound, float>();

	Dictionary<eSound, bool> m_SoundIsLooped = new Dictionary<eSound, bool>();

	Dictionary<eSound, float> m_SoundVolume = new Dictionary<eSound, float>();

	Dictionary<eSound, string> m_SoundsPath = new Dictionary<eSound, string>();

	Dictionary<eAmbient, cAmbientClipInfo> m_AmbientClipInfo = new Dictionary<eAmbient, cAmbientClipInfo>();

	Dictionary<eMusic, cMusicClipInfo> m_MusicClipInfo = new Dictionary<eMusic, cMusicClipInfo>();

	/// <summary>
	/// The field named sound holds a channel index, not an eSound value.
	/// </summary>
	[System.Serializable]
	struct sSoundFade
	{
		public float volume;
		public int sound;
	}

	private eAmbientSwitchState m_AmbientSwitchState = eAmbientSwitchState.DONE;
	private eMusicSwitchState m_MusicSwitchState = eMusicSwitchState.DONE;

	enum eAmbientSwitchState
	{
		FADE_OUT,
		RELOAD,
		FADE_IN,
		CROSS_FADE,
		DONE
	}
	enum eMusicSwitchState
	{
		FADE_OUT_THEN_IN,
		FADE_IN,
		FADE_OUT,
		DONE
	}
	private struct sQueue
	{
		public eMusic m_Music;

		public bool m_bOverrideFade;
		public float m_fFadeTime;
		public bool m_bFade;
		/// <summary>
		/// When set, the queued track replaces the current one once the current source's time
		/// passes this many seconds; when null, it waits until the current source stops playing.
		/// </summary>
		public float? m_fFadeAfter;
	}
	/// <summary>
	/// Scratch entry filled by QueueMusic; List.Add stores a copy of the struct, so it can be
	/// reused for the next call.
	/// </summary>
	private sQueue m_BatchQueue = new sQueue();
	private List<sQueue> m_MusicQueue = new List<sQueue>();
	//------------------------------------------------------------------

	[Space(2)]

	[Tooltip("If set to true, the script will find Audio Listener and set it as parent of this GameObject")]
	public bool m_AutoAttachToAudioListener = true;

	/// <summary>
	/// Fixes the size of every per-channel array and the number of channel GameObjects created in
	/// Awake.
	/// </summary>
	[Tooltip("How many sounds (max) do you want to be able to play simultaneously?")]
	[Range(2, 128 /* This means you can use custom number*/)]
	public int m_AudioChannels = 32;
	//------------------------------------------------------------------
	void Awake()
	{
		//Subscribe to events
		AdFrameworkManager.AdvertsHaveAudio += AdvertsHaveAudio;

		// Registers this instance globally; DontDestroyOnLoad keeps the channels and loaded clips
		// alive across scene loads.
		Main.AudioManager = this;
		DontDestroyOnLoad (gameObject);
		//Initialize dictionary

		int soundsCount = m_SoundsList.Count;
		// Sorts each configured sound into the lookup dictionaries that LoadCommonSounds and the
		// play methods read later.
		for (int i = 0; i < soundsCount; i++)
		{
			cSoundClipInfo info = m_SoundsList[i];

			if (info.sound == eSound.NOT_SET)
			{
				continue;
			}

			// Only looping sounds are stored, because LoadCommonSounds tests for looping with
			// ContainsKey.
			if (info.looped == true)
			{
				m_SoundIsLooped.Add(info.sound, true);
			}

			// Volume and path are always added together, so any sound found in m_SoundsPath also
			// has an entry in m_SoundVolume.
			m_SoundVolume.Add(info.sound, info.volume);

			m_SoundsPath.Add(info.sound, info.filePath);

			if (info.delay > 0)
			{
				m_SoundIsDelayed.Add(info.sound, info.delay);
			}

			if(info.UISound)
			{
				m_SoundIsUsedInUI.Add(info.sound, true);
			}

			// Group membership is ordered: entries are added in list order to a bag that is
			// created the first time its group appears.
			if (info.group != eGroup.NONE)
			{
				if (!m_GroupDictionary.ContainsKey(info.group))
				{
					m_GroupDictionary.Add(info.group, new cShuffleBag<cSoundClipInfo>());
				}

				m_GroupDictionary[info.group].Add(info);
			}
		}

		int musicCount = m_MusicList.Count;
		for (int i = 0; i < musicCount; i++)
		{
			// Duplicate music or ambient values make Dictionary.Add throw, which aborts the rest
			// of Awake.
			m_MusicClipInfo.Add(m_MusicList[i].music, m_MusicList[i]);
		}

		int ambientCount = m_AmbientList.Count;
		for(int i=0;i<ambientCount;++i)
		{
			m_AmbientClipInfo.Add(m_AmbientList[i].ambient, m_AmbientList[i]);
		}

		//------------------------------------------------------------------

		m_ChannelAudioPaused = new bool[m_AudioChannels];
		// Every per-channel array is sized from m_AudioChannels, which becomes the upper bound of
		// all the channel loops below.
		m_SoundsPlayedOnChannel = new eSound[m_AudioChannels];
		m_Channels = new AudioSource[m_AudioChannels];
		// Indexed by (int)eMusic, so its length equals eMusic.COUNT.
		m_Musiclips = new AudioClip[(int)eMusic.COUNT]; //Construct music AudioClip array

		// Create channels
		GameObject go;
		for (int i = 0; i < m_AudioChannels; i++)
		{
			go = new GameObject("Channel_" + i);
			go.transform.SetParent(this.gameObject.transform);
			go.transform.localPosition = Vector3.zero;
			m_Channels[i] = go.AddComponent<AudioSource>();
			m_Channels[i].playOnAwake = false;
			// Each channel starts free.
			m_SoundsPlayedOnChannel[i] = eSound.COUNT;
			m_ChannelAudioPaused[i] = false;
		}
		// Create ambient sound channel
		go = new GameObject("Ambient_01");
		// Two looping ambient sources let an old ambient and a new one play at the same time
		// during a cross-fade; ignoreListenerVolume keeps them independent of
		// AudioListener.volume.
		go.transform.SetParent(this.gameObject.transform);
		go.transform.localPosition = Vector3.zero;
		m_Ambient[0] = go.AddComponent<AudioSource>();
		m_Ambient[0].loop = true;
		m_Ambient[0].playOnAwake = false;
		m_Ambient[0].bypassReverbZones = false;
		m_Ambient[0].ignoreListenerVolume = true;

		go = new GameObject("Ambient_02");
		go.transform.SetParent(this.gameObject.transform);
		go.transform.localPosition = Vector3.zero;
		m_Ambient[1] = go.AddComponent<AudioSource>();
		m_Ambient[1].loop = true;
		m_Ambient[1].playOnAwake = false;
		m_Ambient[1].bypassReverbZones = false;
		m_Ambient[1].ignoreListenerVolume = true;

		// Create music channel
		for (int i = 0; i < m_MusicSource.Length; i++)
		{
			// Two music sources let the next track be prepared on the idle source while the
			// current one fades out.
			go = new GameObject("Music_" + i);
			go.transform.SetParent(this.gameObject.transform);
			go.transform.localPosition = Vector3.zero;
			m_MusicSource[i] = go.AddComponent<AudioSource>();
			m_MusicSource[i].ignoreListenerVolume = true;
			m_MusicSource[i].playOnAwake = false;
			m_MusicSource[i].bypassReverbZones = true;
		}

		// This must run after the dictionaries above are filled, because both loaders read the
		// paths from them.
		LoadCommonSounds();
		LoadMusic();
	}
	void OnDestroy()
	{
		// Removes the subscription that Awake added, so the event does not call into a destroyed
		// manager.
		AdFrameworkManager.AdvertsHaveAudio -= AdvertsHaveAudio;
	}
	// Use this for initialization
	void Start()
	{
		//Initialize soundManager based on player settings
		m_bMusicEnabled = !Main.SaveDataPlayer.GetPlayerSetting (cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO);
		// The saved settings store "disabled" flags, so each one is inverted to get the enabled
		// state.
		m_bSoundEnabled = !Main.SaveDataPlayer.GetPlayerSetting (cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX);

		if (m_AutoAttachToAudioListener)
		{
			// Parenting to the listener at zero local position puts every channel at the
			// listener's position.
			AudioListener listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
			if (listener)
			{
				this.transform.parent = listener.transform;
				this.transform.localPosition = Vector3.zero;
			}
			else
			{
				Debug.LogError("There is no Audio Listener in the scene!");
			}
		}
	}
	void AdvertsHaveAudio(bool bHaveAudio)
	{
		// AudioListener.pause silences all audio sources at once, music and ambient included,
		// while an advert plays sound.
		if(bHaveAudio)
		{
			//When adverts have audio, pause
			AudioListener.pause = true;
		}
		else
		{
			//When adverts have no audio, unpause
			AudioListener.pause = false;
		}
	}
	void Update()
	{
		// Ambient state machine. Each fade adds deltaTime / fadeTime to the timer; for example,
		// with a 2 s fade at 60 fps the timer rises by 1/120 per frame and the volume reaches 0
		// after 120 frames.
		if(m_AmbientSwitchState != eAmbientSwitchState.DONE && !m_bSoundsPaused)
		{
			switch (m_AmbientSwitchState)
			{
			case eAmbientSwitchState.FADE_OUT:
				// Fades whichever ambient source still holds a clip, the active one first, and
				// moves on once both are empty.
				if (m_Ambient[m_nActiveAmbient].clip != null)
				{
					// A fade time of zero or less jumps straight to the end, which avoids dividing
					// by zero.
					if (m_fCurrentAmbientFadeTime > 0f)
						m_fAmbientFadeTimer = Mathf.Min (1f, m_fAmbientFadeTimer + Time.deltaTime / m_fCurrentAmbientFadeTime);
					else
						m_fAmbientFadeTimer = 1f;
					
					m_Ambient [m_nActiveAmbient].volume = Mathf.Lerp (m_fAmbientStartVolume, 0f, m_fAmbientFadeTimer);
					if (m_fAmbientFadeTimer == 1f)
					{
						if (m_bSoundEnabled)
						{
							m_Ambient[m_nActiveAmbient].Stop ();
						}
						// Unloading frees the clip's memory, and clearing clip lets the next frame
						// see the source as empty.
						Resources.UnloadAsset (m_Ambient[m_nActiveAmbient].clip);
						m_Ambient [m_nActiveAmbient].clip = null;
					}
				}
				else if (m_Ambient[1 - m_nActiveAmbient].clip != null)
				{
					if (m_fCurrentAmbientFadeTime > 0f)
						m_fAmbientFadeTimer = Mathf.Min (1f, m_fAmbientFadeTimer + Time.deltaTime / m_fCurrentAmbientFadeTime);
					else
						m_fAmbientFadeTimer = 1f;
					m_Ambient [1 - m_nActiveAmbient].volume = Mathf.Lerp (m_fAmbientStartVolume, 0f, m_fAmbientFadeTimer);
					if (m_fAmbientFadeTimer == 1f)
					{
						if (m_bSoundEnabled)
						{
							m_Ambient[1-m_nActiveAmbient].Stop ();
						}
						Resources.UnloadAsset (m_Ambient[1 - m_nActiveAmbient].clip);
						m_Ambient [1 - m_nActiveAmbient].clip = null;
					}
				}
				else
				{
					// Both sources are empty: stop here if the target is silence, otherwise load
					// the new ambient.
					if (m_CurrentAmbient == null)
						m_AmbientSwitchState = eAmbientSwitchState.DONE;
					else
						m_AmbientSwitchState = eAmbientSwitchState.RELOAD;
				}
				break;
			case eAmbientSwitchState.RELOAD:
				// Waits until the async load finishes. The fade-in that follows always uses
				// m_MusicFadeTime, not the fade time the caller passed.
				if (m_AmbientRequest != null && m_AmbientRequest.isDone)
				{
					m_Ambient [m_nActiveAmbient].clip = m_AmbientRequest.asset as AudioClip;
					if (m_bSoundEnabled)
					m_Ambient [m_nActiveAmbient].Play ();
					m_AmbientRequest = null;

					m_AmbientSwitchState = eAmbientSwitchState.FADE_IN;
					m_fAmbientFadeTimer = 0f;
					m_fAmbientStartVolume = 0f;
					m_fCurrentAmbientFadeTime = m_MusicFadeTime;
				}
				break;

			case eAmbientSwitchState.FADE_IN:
				if (m_fCurrentAmbientFadeTime > 0f)
					m_fAmbientFadeTimer = Mathf.Min (1f, m_fAmbientFadeTimer + Time.deltaTime / m_fCurrentAmbientFadeTime);
				else
					m_fAmbientFadeTimer = 1f;
				// Fades up to the configured volume of the target ambient entry.
				m_Ambient [m_nActiveAmbient].volume = Mathf.Lerp (m_fAmbientStartVolume, m_CurrentAmbient.volume, m_fAmbientFadeTimer);
				if (m_fAmbientFadeTimer == 1f)
				{
					m_AmbientSwitchState = eAmbientSwitchState.DONE;
				}
				break;
			// The cross-fade ignores any caller fade time: volume moves 0.5 per second, so a
			// source at 1.0 reaches silence in 2 s. While the load is pending, the else branch
			// already fades. The frame on which the load completes only assigns and starts the
			// clip, and afterwards the request is null, so fading continues.
			case eAmbientSwitchState.CROSS_FADE:
				if (m_AmbientRequest != null && m_AmbientRequest.isDone)
				{
					m_Ambient [1 - m_nActiveAmbient].clip = m_AmbientRequest.asset as AudioClip;
					if (m_bSoundEnabled)
					m_Ambient [1 - m_nActiveAmbient].Play ();
					m_AmbientRequest = null;
				}
				else
				{
					float deltaVolume = Time.deltaTime * 0.5f;

					m_Ambient[m_nActiveAmbient].volume = Mathf.Max(0f, m_Ambient[m_nActiveAmbient].volume - deltaVolume);

					if (m_Ambient[m_nActiveAmbient].volume == 0f)
					{
						if (m_bSoundEnabled)
						{
							m_Ambient[m_nActiveAmbient].Stop();
						}
						Resources.UnloadAsset(m_Ambient[m_nActiveAmbient].clip);
						m_Ambient[m_nActiveAmbient].clip = null;
					}

					m_Ambient[1 - m_nActiveAmbient].volume = Mathf.Min(m_CurrentAmbient.volume, m_Ambient[1 - m_nActiveAmbient].volume + deltaVolume);

					// The switch finishes only when the incoming source has reached its target and
					// the outgoing clip has been unloaded; then the active index flips.
					if (m_Ambient[1 - m_nActiveAmbient].volume == m_CurrentAmbient.volume && m_Ambient[m_nActiveAmbient].clip == null)
					{
						m_nActiveAmbient = 1 - m_nActiveAmbient;
						m_AmbientSwitchState = eAmbientSwitchState.DONE;
					}
				}

				break;
			}

		}

		// Pop the current music
		if (m_bMusicEnabled && m_MusicSwitchState != eMusicSwitchState.DONE && m_MusicSource[m_CurrentMusicSource] != null)
		{
			switch (m_MusicSwitchState)
			{
			case eMusicSwitchState.FADE_OUT:
				m_fMusicFadeTimer = Mathf.Min (1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime);
				m_MusicSource [m_CurrentMusicSource].volume = Mathf.Lerp (m_fMusicFadeStartVolume, 0f, m_fMusicFadeTimer);
				if (m_fMusicFadeTimer == 1f)
				{
					m_MusicSource [m_CurrentMusicSource].Stop ();
					m_MusicSwitchState = eMusicSwitchState.DONE;
				}
				break;
			case eMusicSwitchState.FADE_IN:
				m_fMusicFadeTimer = Mathf.Min (1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime);
				m_MusicSource [m_CurrentMusicSource].volume = Mathf.Lerp (m_fMusicFadeStartVolume, m_fMusicFadeEndVolume, m_fMusicFadeTimer);
				if (m_fMusicFadeTimer == 1f)
				{
					m_MusicSwitchState = eMusicSwitchState.DONE;
				}
				break;
			// Fades the current source to 0 and stops it, then flips to the other source, which
			// PlayMusic prepared silently, plays it and fades it in over the same time. A 0.5 s
			// fade therefore gives a 1 s switch in total.
			case eMusicSwitchState.FADE_OUT_THEN_IN:
				m_fMusicFadeTimer = Mathf.Min (1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime);
				m_MusicSource [m_CurrentMusicSource].volume = Mathf.Lerp (m_fMusicFadeStartVolume, 0f, m_fMusicFadeTimer);
				if (m_fMusicFadeTimer == 1f)
				{
					m_MusicSource [m_CurrentMusicSource].Stop ();
					m_MusicSwitchState = eMusicSwitchState.FADE_IN;
					m_CurrentMusicSource = 1 - m_CurrentMusicSource;
					m_fMusicFadeTimer = 0f;
					m_fMusicFadeStartVolume = 0f;
					if (m_bMusicEnabled)
					{
						m_MusicSource [m_CurrentMusicSource].Play ();
					}
				}
				break;
			}
		}


		// Removal does not advance i, because the next element moves into slot i; a channel at
		// volume 1 stops after about 0.33 s.
		int fadeOutCount = m_SoundsToFadeOut.Count;
		if (fadeOutCount > 0)
		{
			int i = 0;
			while (i < fadeOutCount)
			{
				AudioSource source = m_Channels[m_SoundsToFadeOut[i]];

				source.volume = Mathf.Max (source.volume - Time.deltaTime * 3f, 0f);

				if (source.volume == 0f)
				{
					source.Stop ();
					source.loop = false;
					m_SoundsPlayedOnChannel [m_SoundsToFadeOut [i]] = eSound.COUNT;

					m_SoundsToFadeOut.RemoveAt (i);
					fadeOutCount = m_SoundsToFadeOut.Count;
				}
				else
				{
					++i;
				}
			}
		}

		// Mathf.Approximately ends the fade, and the volume is then snapped exactly to its target
		// before the entry is removed.
		int fadeCount = m_SoundsToFade.Count;
		if (fadeCount > 0)
		{
			int i = 0;
			while (i < fadeCount)
			{
				AudioSource source = m_Channels [m_SoundsToFade [i].sound];
				sSoundFade sf = m_SoundsToFade [i];
				if (sf.volume > source.volume)
				{
					source.volume = Mathf.Min (source.volume + Time.deltaTime * 3f, m_SoundsToFade [i].volume);
				}
				else
				{
					source.volume = Mathf.Max (source.volume - Time.deltaTime * 3f, m_SoundsToFade [i].volume);
				}

				if (Mathf.Approximately (source.volume, m_SoundsToFade [i].volume))
				{
					source.volume = m_SoundsToFade [i].volume;
					m_SoundsToFade.RemoveAt (i);
					fadeCount = m_SoundsToFade.Count;
				}
				else
				{
					++i;
				}
			}
		}

		// Pop any music off the queue
		{
			// The queue is only read while no music transition is running. An entry plays at once
			// if nothing is playing, or when its fade-after time is passed. A looped track keeps
			// isPlaying true, so entries without a fade-after time keep waiting until the music
			// stops.
			int count = m_MusicQueue.Count;

			if (count > 0 && m_MusicSwitchState == eMusicSwitchState.DONE)
			{
				AudioSource source = m_MusicSource[m_CurrentMusicSource];
				sQueue mq = m_MusicQueue[0];

				if (source == null || !source.isPlaying)
				{
					// Both QueueMusic overloads set m_bOverrideFade, so queued entries use the
					// fade-time overload of PlayMusic.
					if (mq.m_bOverrideFade)
					{
						PlayMusic(mq.m_Music, mq.m_fFadeTime);
					}
					else
					{
						PlayMusic(mq.m_Music);
					}
					m_MusicQueue.RemoveAt(0);
				}
				else if (source && source.isPlaying)
				{
					if (mq.m_fFadeAfter.HasValue)
					{
						if (source.time > mq.m_fFadeAfter.Value)
						{
							if (mq.m_bOverrideFade)
							{
								PlayMusic(mq.m_Music, mq.m_fFadeTime);
							}
							else
							{
								PlayMusic(mq.m_Music);
							}
							m_MusicQueue.RemoveAt(0);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// StopSound clears every channel that holds the given sound, so later channels with the same
	/// sound are already marked COUNT when the loop reaches them.
	/// </summary>
	public void StopAllSounds()
	{
		for (int ch = 0; ch < m_AudioChannels; ch++)
		{
			m_ChannelAudioPaused [ch] = false;
			if (m_SoundsPlayedOnChannel[ch] != eSound.COUNT)
			{
				StopSound(m_SoundsPlayedOnChannel[ch]);
			}
		}
	}
	//Add music in queue -> Does not clear the current queue, nor stop music
	public void QueueMusic(eMusic music, float fFadeTime, float? fFadeAfter = null)
	{
		m_BatchQueue.m_bOverrideFade = true;
		m_BatchQueue.m_Music = music;
		m_BatchQueue.m_fFadeTime = fFadeTime;
		m_BatchQueue.m_fFadeAfter = fFadeAfter;

		m_MusicQueue.Add(m_BatchQueue);
	}
	public void QueueMusic(eMusic music, bool bFade, float fFadeTime, float? fFadeAfter = null)
	{
		m_BatchQueue.m_bOverrideFade = true;
		m_BatchQueue.m_Music = music;
		m_BatchQueue.m_bFade = bFade;
		m_BatchQueue.m_fFadeTime = fFadeTime;
		m_BatchQueue.m_fFadeAfter = fFadeAfter;

		m_MusicQueue.Add(m_BatchQueue);
	}
	//Clear the music queue -> doesn't not stop any music 
	public void ClearQueue()
	{
		m_MusicQueue.Clear();
	}

	/// <summary>
	/// Returns early when the same track is already audibly playing with no transition running.
	/// Without fading, it stops the current source and starts the track at full volume on the other
	/// one. With fading, an idle current source gets the track and fades in; otherwise the other
	/// source is prepared silently and Update cross-switches to it.
	/// </summary>
	public void PlayMusic(eMusic music)
	{
		// The array length is eMusic.COUNT, so this only exits when no tracks are defined.
		if (m_Musiclips.Length == 0)
		{
			return;
		}
		AudioSource curSource = m_MusicSource[m_CurrentMusicSource];
		if (m_CurrentMusic == music && curSource.clip != null && curSource.isPlaying && curSource.volume != 0f && m_MusicSwitchState == eMusicSwitchState.DONE)
		{
			return;
		}

		if (!m_MusicShouldFadeInOut)
		{
			if (curSource.clip != null)
			{
				if (m_bMusicEnabled)
				{
					curSource.Stop();
				}
			}
			m_CurrentMusicSource = 1 - m_CurrentMusicSource;
			curSource = m_MusicSource[m_CurrentMusicSource];
			m_CurrentMusic = music;

			curSource.clip = m_Musiclips[(int)music];
			// The m_MusicClipInfo lookup throws KeyNotFoundException for a track that has no
			// m_MusicList entry.
			curSource.loop = m_MusicClipInfo[music].looped;
			curSource.volume = m_MusicClipInfo[music].volume;
			if (m_bMusicEnabled)
			{
				curSource.Play();
			}
		}
		else
		{
			// True whenever the current source has no clip or is not playing.
			if ((curSource.clip != null && curSource.isPlaying == false) || curSource.clip == null)
			{
				curSource.clip = m_Musiclips[(int)music];
				curSource.loop = m_MusicClipInfo[music].looped;
				curSource.volume = 0;
				m_CurrentMusic = music;
				m_fCurrentMusicFadeTime = m_MusicFadeTime;
				if (m_bMusicEnabled)
				{
					curSource.Play();
				}
				m_MusicSwitchState = eMusicSwitchState.FADE_IN;
				m_fMusicFadeStartVolume = 0;
				m_fMusicFadeEndVolume = m_MusicClipInfo[music].volume;
				m_fMusicFadeTimer = 0;
			}
			else if (m_MusicShouldFadeInOut)
			{
				m_fCurrentMusicFadeTime = m_MusicFadeTime;
				AudioSource newSource = m_MusicSource[1 - m_CurrentMusicSource];
				newSource.clip = m_Musiclips[(int)music];
				newSource.loop = m_MusicClipInfo[music].looped;
				newSource.volume = 0;
				m_MusicSwitchState = eMusicSwitchState.FADE_OUT_THEN_IN;
				// Starting from the current volume lets a switch that begins during another fade
				// continue from the level the music has already reached.
				m_fMusicFadeStartVolume = curSource.volume;
				m_fMusicFadeEndVolume = m_MusicClipInfo[music].volume;
				m_fMusicFadeTimer = 0;
				m_CurrentMusic = music;
				//There will be no newSource.Play(), because we want it to wait untill we pop musics with zero volume
			}
		}
	}
	/// <summary>
	/// Same flow as the overload above, but fFadeTime decides between an immediate cut (0 or less)
	/// and a fade; it does not check m_Musiclips.Length.
	/// </summary>
	public void PlayMusic(eMusic music, float fFadeTime)
	{
		AudioSource curSource = m_MusicSource[m_CurrentMusicSource];
		if (m_CurrentMusic == music && curSource.clip != null && curSource.isPlaying && curSource.volume != 0f && m_MusicSwitchState == eMusicSwitchState.DONE)
		{
			return;
		}

		if (fFadeTime <= 0f)
		{
			if (curSource.clip != null)
			{
				if (m_bMusicEnabled)
				{
					curSource.Stop();
				}
			}
			m_CurrentMusicSource = 1 - m_CurrentMusicSource;
			curSource = m_MusicSource[m_CurrentMusicSource];
			m_CurrentMusic = music;

			curSource.clip = m_Musiclips[(int)music];
			curSource.loop = m_MusicClipInfo[music].looped;
			curSource.volume = m_MusicClipInfo[music].volume;
			if (m_bMusicEnabled)
			{
				curSource.Play();
			}
		}
		else
		{
			if ((curSource.clip != null && curSource.isPlaying == false) || curSource.clip == null)
			{
				curSource.clip = m_Musiclips[(int)music];
				curSource.loop = m_MusicClipInfo[music].looped;
				curSource.volume = 0;
				m_CurrentMusic = music;
				m_fCurrentMusicFadeTime = fFadeTime;
				if (m_bMusicEnabled)
				{
					curSource.Play();
				}
				m_MusicSwitchState = eMusicSwitchState.FADE_IN;
				m_fMusicFadeStartVolume = 0;
				m_fMusicFadeEndVolume = m_MusicClipInfo[music].volume;
				m_fMusicFadeTimer = 0;
			}
			else if (fFadeTime > 0f)
			{
				m_fCurrentMusicFadeTime = fFadeTime;
				AudioSource newSource = m_MusicSource[1 - m_CurrentMusicSource];
				newSource.clip = m_Musiclips[(int)music];
				newSource.loop = m_MusicClipInfo[music].looped;
				newSource.volume = 0;
				m_MusicSwitchState = eMusicSwitchState.FADE_OUT_THEN_IN;
				m_fMusicFadeStartVolume = curSource.volume;
				m_fMusicFadeTimer = 0;
				m_CurrentMusic = music;
				m_fMusicFadeEndVolume = m_MusicClipInfo[music].volume;
				//There will be no newSource.Play(), because we want it to wait untill we pop musics with zero volume
			}
		}
	}

	//Stop current music, support fade time
	public void StopMusic(float fFadeOutTime = 0f, bool clearQueue = false)
	{
		// With a positive time, Update fades the current source down and stops it at the end;
		// otherwise the source stops at once.
		m_fCurrentMusicFadeTime = fFadeOutTime;
		if (fFadeOutTime > 0f)
		{
			m_fMusicFadeStartVolume = m_MusicSource[m_CurrentMusicSource].volume;
			m_fMusicFadeTimer = 0;
			m_MusicSwitchState = eMusicSwitchState.FADE_OUT;
		}
		else if (m_MusicSource[m_CurrentMusicSource] != null)
		{
			m_MusicSource[m_CurrentMusicSource].Stop();
		}

		if (clearQueue)
		{
			ClearQueue();
		}
	}
	//Base function
	public void StopMusic()
	{
		// Uses the global fade settings instead of a caller-supplied time.
		m_fCurrentMusicFadeTime = m_MusicFadeTime;
		if (m_MusicShouldFadeInOut && m_MusicFadeTime > 0f)
		{
			m_fMusicFadeStartVolume = m_MusicSource[m_CurrentMusicSource].volume;
			m_fMusicFadeTimer = 0;
			m_MusicSwitchState = eMusicSwitchState.FADE_OUT;
		}
		else if (m_MusicSource[m_CurrentMusicSource] != null)
		{
			m_MusicSource[m_CurrentMusicSource].Stop();

		}
	}
	void LoadMusic()
	{
		for (int i = 0; i < (int)eMusic.COUNT; i++)
		{
			// Synchronous load; Resources.Load returns null for a missing path, and the dictionary
			// lookup throws for a value that was never configured.
			m_Musiclips[i] = Resources.Load(m_MusicClipInfo[(eMusic)i].filePath, typeof(AudioClip))as AudioClip;
		}
	}
	public void ToggleMusicGlobal(bool bEnabled)
	{
		// Enabling restarts the remembered track through PlayMusic, so it fades in again according
		// to the global settings. Disabling stops both sources but keeps m_CurrentMusic for the
		// next enable.
		if (m_bMusicEnabled != bEnabled)
		{
			m_bMusicEnabled = bEnabled;

			if(bEnabled)
			{
				if (m_CurrentMusic != eMusic.NOT_SET)
				{
					PlayMusic(m_CurrentMusic);
				}
			}
			else
			{
				if (m_MusicSource[m_CurrentMusicSource].clip != null)
				{
					m_MusicSource[m_CurrentMusicSource].Stop();
				}
				if (m_MusicSource[1 - m_CurrentMusicSource].clip != null)
				{
					m_MusicSource[1 - m_CurrentMusicSource].Stop();
				}
			}
		}
		m_bMusicEnabled = bEnabled;
	}
	public void ChangeAmbient(eAmbient newAmbient, float fFadeTime = 0f, eAmbientTransitionType transitionType = eAmbientTransitionType.FADE_IN_OUT)
	{
		// NOT_SET fades out whichever source holds a clip and resets the active index to 0. A
		// request for the ambient that is already current does nothing. Every real switch starts
		// the async load at once, so loading overlaps the fade-out.
		if (newAmbient == eAmbient.NOT_SET)
		{
			m_nActiveAmbient = 0;
			m_CurrentAmbient = null;
			m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;
			m_fAmbientFadeTimer = 0f;
			m_fCurrentAmbientFadeTime = fFadeTime;
			// If the active source is empty, the start volume is taken from the other source,
			// which the FADE_OUT state will fade instead.
			m_fAmbientStartVolume = (m_Ambient[m_nActiveAmbient].clip != null) ? m_Ambient[m_nActiveAmbient].volume : m_Ambient[1 - m_nActiveAmbient].volume;
		}
		else
		{
			if (m_CurrentAmbient == null || newAmbient != m_CurrentAmbient.ambient)
			{
				if (m_CurrentAmbient == null)
				{
					// With no ambient current there is nothing to fade, so the RELOAD state waits
					// for the load and then fades in.
					m_AmbientSwitchState = eAmbientSwitchState.RELOAD;
				}
				else
				{
					if (transitionType == eAmbientTransitionType.CROSS_FADE)
					{
						m_AmbientSwitchState = eAmbientSwitchState.CROSS_FADE;
					}
					else
					{
						m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;
						m_fAmbientFadeTimer = 0f;
						m_fCurrentAmbientFadeTime = fFadeTime;
						m_fAmbientStartVolume = m_CurrentAmbient.volume;
					}
				}

				// Throws KeyNotFoundException for an ambient value that has no m_AmbientList
				// entry.
				cAmbientClipInfo newInfo = m_AmbientClipInfo[newAmbient];
				m_AmbientRequest = Resources.LoadAsync(newInfo.filePath);
				m_CurrentAmbient = newInfo;
			}
		}
	}
	public void StopAmbient(float fFadeOutTime = 0f)
	{
		// Same as ChangeAmbient(NOT_SET), except that m_nActiveAmbient is left unchanged.
		m_CurrentAmbient = null;
		m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;
		m_fAmbientFadeTimer = 0f;
		m_fCurrentAmbientFadeTime = fFadeOutTime;
		if (m_Ambient[m_nActiveAmbient].clip != null)
		{
			m_fAmbientStartVolume = m_Ambient[m_nActiveAmbient].volume;
		}
		else
		{
			m_fAmbientStartVolume = m_Ambient[1 - m_nActiveAmbient].volume;
		}
	}
	public void TryPlaySound(eSound sound, float? delay = null, bool allowDuplicates = true, bool bypassReverb = true, float fPitch = 1, float? volume = null, bool bFadeIn = false)
	{
		// An unknown sound leaves the scratch data at default with a null clip, which leads to the
		// error log below.
		m_SoundsLoaded.TryGetValue(sound,out m_TemporarySoundData);
		// With duplicates disallowed, the call is dropped if any channel mapped to this sound is
		// still playing.
		if (!allowDuplicates)
		{
			for (int ch = 0; ch < m_AudioChannels; ch++)
			{
				if (m_SoundsPlayedOnChannel[ch] == sound)
				{
					if (m_Channels[ch].isPlaying)
					{
						return;
					}
				}
			}
		}
		if (m_TemporarySoundData.m_AudioClip != null)
		{
			// An explicit delay overrides the configured one; with neither, the sound plays
			// immediately.
			if(delay == null)
			{
				if (m_SoundIsDelayed.ContainsKey(sound))
				{
					delay = m_SoundIsDelayed[sound];
				}
			}

			if(volume == null)
			{
				PlaySound(m_TemporarySoundData.m_AudioClip, sound, m_TemporarySoundData.m_bLoop, delay, m_TemporarySoundData.volume, bypassReverb, fPitch, bFadeIn);
			}
			else
			{
				// Per-call volume scales the configured volume: 0.8 configured with volume 0.5
				// plays at 0.4.
				PlaySound(m_TemporarySoundData.m_AudioClip, sound, m_TemporarySoundData.m_bLoop, delay, m_TemporarySoundData.volume * volume.Value, bypassReverb, fPitch, bFadeIn);
			}
		}
		else
		{
			Debug.LogError("Trying to play sound which was not loaded properly -> " + sound + ". Check sounds list.");
		}
	}

	public void StopSound(eSound sound, bool bFadeOut = false)
	{
		// Each channel holding the sound is freed at once. With a fade-out, any pending volume
		// fade on that channel is dropped first so that it cannot raise the volume again, and
		// Update stops the channel once it is silent.
		if (m_SoundsLoaded.ContainsKey(sound))
		{
			for (int ch = 0; ch < m_AudioChannels; ch++)
			{
				if (m_SoundsPlayedOnChannel[ch] == sound)
				{
					if (bFadeOut)
					{
						int count = m_SoundsToFade.Count;
						if (count > 0)
						{
							for (int i = 0; i < count; ++i)
							{
								if (m_SoundsToFade [i].sound == ch)
								{
									m_SoundsToFade.RemoveAt (i);
									break;
								}
							}
						}
						m_SoundsToFadeOut.Add (ch);
					}
					else
					{
						m_Channels[ch].Stop();
						m_Channels[ch].loop = false;
					}

					m_SoundsPlayedOnChannel[ch] = eSound.COUNT;
				}
			}
		}
	}
	void PlaySound(AudioClip soundToPlay, eSound sound, bool bLoop, float? delay, float fVolume, bool bBypassReverb, float fPitch, bool bFadeIn)
	{
		// Normally the next channel in round-robin order is taken; a search runs only when that
		// channel is looping and still playing.
		AudioSource source = m_Channels[m_NextFreeChannel];

		if (source.loop && source.isPlaying)
		{
			// Try to find another channel
			int startPoint = m_NextFreeChannel;
			// First pass looks for an idle channel. Example with 4 channels and next = 1: channel
			// 1 loops, channel 2 plays a one-shot, channel 3 is idle, so channel 3 is used.
			for (int i = 0; i < m_AudioChannels; ++i)
			{
				if (++m_NextFreeChannel >= m_AudioChannels)
				{
					m_NextFreeChannel = 0;
				}
				source = m_Channels[m_NextFreeChannel];
				if (!source.isPlaying)
				{
					break;
				}
			}

			// If everything is still playing (and looping)...
			if (source.isPlaying)
			{
				// ...then bypass the sound.
				m_NextFreeChannel = startPoint;
				// Second pass takes the first non-looping channel and cuts it off; if every
				// channel loops, the m_AudioChannels steps wrap back to the start channel, which
				// is then taken over.
				for (int i = 0; i < m_AudioChannels; ++i)
				{
					if (++m_NextFreeChannel >= m_AudioChannels)
					{
						m_NextFreeChannel = 0;
					}
					source = m_Channels[m_NextFreeChannel];
					if (!source.loop)
					{
						break;
					}
				}
			}
		}

		if (source.isPlaying && m_bSoundEnabled)
		{
			source.Stop ();
		}
		// Removes the channel index as a value, so a fade-out still pending from the channel's
		// previous sound cannot stop the new one.
		m_SoundsToFadeOut.Remove(m_NextFreeChannel);
		m_SoundsPlayedOnChannel[m_NextFreeChannel] = sound;
		source.clip = soundToPlay;
		// With sounds disabled, the channel is still assigned and marked, but nothing plays.
		if (m_bSoundEnabled)
		{
			if (bFadeIn == true)
			{
				sSoundFade fade = new sSoundFade ();
				fade.sound = m_NextFreeChannel;
				fade.volume = fVolume;

				m_SoundsToFade.Add (fade);
				source.volume = 0f;
			}
			else
			{
				source.volume = fVolume;
			}
			source.bypassReverbZones = bBypassReverb;
			source.pitch = fPitch;
			if (!delay.HasValue)
			{
				source.Play ();
			}
			else
			{
				source.PlayDelayed (delay.Value);
			}
		}
		source.loop = bLoop;

		// Advances the round-robin pointer past the channel just used.
		if (++m_NextFreeChannel >= m_AudioChannels)
		{
			m_NextFreeChannel = 0;
		}
	}

	void LoadCommonSounds()
	{
		// Loads every configured sound synchronously; sounds without a path are never added, so
		// playing them later logs an error.
		for (eSound sound = 0; sound < eSound.COUNT; sound++)
		{
			m_TemporarySoundData.m_Type = sound;
			
			string filePath;
			if (m_SoundsPath.TryGetValue(sound, out filePath))
			{
				m_TemporarySoundData.m_AudioClip = Resources.Load(filePath, typeof(AudioClip)) as AudioClip;
				m_TemporarySoundData.m_bLoop = m_SoundIsLooped.ContainsKey(sound);
				
				m_TemporarySoundData.volume = m_SoundVolume[sound];
				m_SoundsLoaded.Add(sound, m_TemporarySoundData);
			}
		}
	}

	public void RegisterInGameSound(cIngameSound sound)
	{
		m_IngameSounds.Add(sound);
	}

	// Pauses all sounds while paused
	public void PauseIngameSounds(bool bPaused)
	{
		// When sounds are disabled nothing is paused and m_bSoundsPaused keeps its previous value.
		if (!m_bSoundEnabled)
		{
			return;
		}

		int count = m_IngameSounds.Count;
		for (int i = 0; i < count; ++i)
		{
			m_IngameSounds[i].SetSoundPaused(bPaused);
		}

		if (!bPaused)
		{
			if (m_CurrentAmbient != null)
			{
				m_Ambient[m_nActiveAmbient].UnPause();
			}

			for (int ch = 0; ch < m_AudioChannels; ch++)
			{
				if (m_ChannelAudioPaused[ch])
				{
					m_ChannelAudioPaused[ch] = false;
					m_Channels[ch].UnPause();
				}
			}
		}
		else
		{
			if (m_CurrentAmbient != null)
			{
				m_Ambient[m_nActiveAmbient].Pause();
			}

			for (int ch = 0; ch < m_AudioChannels; ch++)
			{
				// Sounds flagged as UI sounds keep playing, so menus stay audible while gameplay
				// audio is paused.
				if (m_Channels[ch].isPlaying && !m_SoundIsUsedInUI.ContainsKey(m_SoundsPlayedOnChannel[ch]))
				{
					m_ChannelAudioPaused[ch] = true;
					m_Channels[ch].Pause();
				}
			}
		}

		m_bSoundsPaused = bPaused;
	}
	public void ToggleSoundsGlobal(bool bEnabled)
	{
		// Disabling stops and frees every channel; AudioSource.Play restarts the active ambient
		// from the start when sounds are enabled again.
		if (m_bSoundEnabled && !bEnabled)
		{
			for (int ch = 0; ch < m_AudioChannels; ch++)
			{
				if (m_Channels[ch].clip != null)
				{
					m_Channels[ch].Stop();
				}

				m_SoundsPlayedOnChannel[ch] = eSound.COUNT;
			}
		}
		m_bSoundEnabled = bEnabled;

		int count = m_IngameSounds.Count;
		for (int i = 0; i < count; ++i)
		{
			m_IngameSounds[i].SetSoundEnabled(bEnabled);
		}

		if (bEnabled)
		{
			m_Ambient [m_nActiveAmbient].Play ();
		}
		else
		{
			m_Ambient [m_nActiveAmbient].Stop ();
		}
	}
	public void ChangeSoundVolume(eSound sound, float volume)
	{
		// The target is the configured volume times the given factor, e.g. 0.8 × 0.5 = 0.4, which
		// Update reaches at 3 per second. If a channel already has a pending fade, that fade is
		// retargeted and the method returns at once, leaving later channels as they are.
		if (m_SoundsLoaded.ContainsKey(sound))
		{
			for (int ch = 0; ch < m_AudioChannels; ch++)
			{
				if (m_SoundsPlayedOnChannel[ch] == sound)
				{
					float vol = m_SoundVolume[sound] * volume;

					int count = m_SoundsToFade.Count;
					if (count > 0)
					{
						for (int i = 0; i < count; ++i)
						{
							sSoundFade sf = m_SoundsToFade [i];
							if (sf.sound == ch)
							{
								sSoundFade psf = m_SoundsToFade[i];
								psf.volume = vol;
								m_SoundsToFade[i] = psf;

								return;
							}
						}
					}

					sSoundFade fade = new sSoundFade();
					fade.volume = vol;
					fade.sound = ch;
					m_SoundsToFade.Add(fade);
				}
			}
		}
	}

	public bool IsAudioEnabled()
	{
		return m_bSoundEnabled;
	}
	public bool IsMusicEnabled()
	{
		return m_bMusicEnabled;
	}
	public bool IsSoundPlaying(eSound sound)
	{
		// Reports the state of the first channel mapped to the sound only.
		if (m_SoundsLoaded.ContainsKey(sound))
		{
			for (int ch = 0; ch < m_AudioChannels; ch++)
			{
				if (m_SoundsPlayedOnChannel[ch] == sound)
				{
					return m_Channels[ch].isPlaying;
				}
			}
		}
		return false;
	}

	public void TryPlayGroupSound(eGroup group, float? delay = null, bool allowDuplicates = true, bool bypassReverb = true, float fPitch = 1, float? volume = null, bool bFadeIn = false)
	{
		cShuffleBag<cSoundClipInfo> soundGroup = null;

		// Takes the next entry from the group's shuffle bag and plays it through TryPlaySound with
		// the same options.
		if (m_GroupDictionary.TryGetValue(group, out soundGroup) == true)
		{
			cSoundClipInfo info = soundGroup.GetNext();
			TryPlaySound(info.sound, delay, allowDuplicates, bypassReverb, fPitch, volume, bFadeIn);
		}
		else
		{
			Debug.LogErrorFormat("[cAudioManager] Play GroupSound: No group '{0}' found, or does not contain any sounds.", group);
		}
	}
}
