/*
 * Keeps one persistent audio object that owns a looping background-music source and stores the
 * music and sound-effect volumes in PlayerPrefs. The Instance getter finds or creates the
 * component, adds an AudioListener if one is missing, and marks the object to survive scene loads.
 * Awake then removes any second copy. Init or the first PlayBGM call creates the "BGM" child
 * source, and the static music controls reach that source through Instance.
 */
using UnityEngine;

public class AudioSystem : MonoBehaviour
{
	/// <summary>
	/// The child AudioSource that plays music; it stays null until Init or PlayBGM creates it,
	/// which is why each control checks it first.
	/// </summary>
	private AudioSource m_pobjBGM;

    /// <summary>
    /// Static, so the mute state is shared and kept across scenes, but it is not saved to
    /// PlayerPrefs.
    /// </summary>
    private static bool m_bDisableBGM;
	
	// 背景音乐音量
	private static float m_fBGMVolume;
	
	// 音效音量
	private static float m_fSFXVolume;

	private static AudioSystem _instance = null;

	public static AudioSystem Instance
	{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(AudioSystem)) as AudioSystem;
				if (_instance == null) {
					GameObject objTmp = new GameObject();
					_instance = objTmp.AddComponent<AudioSystem>();
				}
				if (_instance.GetComponent<AudioListener>() == null) {
					_instance.gameObject.AddComponent<AudioListener>();
				}

				// The object is renamed even when an existing AudioSystem was found in the scene,
				// not only when a new one is created.
				_instance.gameObject.name = "AudioSystem";
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}

	// NOTE: 
	// 创建如下方式：AudioSystem.Instance.Init();

	// Use this for initialization
	void Awake()
	{
		// Reading Instance either returns this component or one found earlier; when it is another,
		// the whole game object of this copy is destroyed, including any other components on it.
		if (Instance != this)
		{
			DestroyImmediate(gameObject);
			return;
		}
	}

	/// <summary>
	/// Creates the music source only once, the same way PlayBGM does, so calling Init again or
	/// after PlayBGM changes nothing.
	/// </summary>
	public void Init()
	{
		// 初始化背景音乐
		if (Instance.m_pobjBGM == null)
		{
			GameObject bgmObj = new GameObject();
			bgmObj.transform.parent = Instance.transform;
            Instance.m_pobjBGM = bgmObj.AddComponent<AudioSource>();
			bgmObj.name = "BGM";
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

    public static bool DisableBGM {
        get { return m_bDisableBGM; }
        set
        {
            m_bDisableBGM = value;

            // Turning music off stops it. Turning it back on replays the current clip from the
            // start through PlayBGM; if no clip was ever set, PlayBGM just stops the source.
            if (value)
            {
                Stop();
            }
            else if (Instance.m_pobjBGM != null)
            {
                PlayBGM(Instance.m_pobjBGM.clip);
            }
        }
    }

	// 背景音乐音量
	public static float BGMVolume {
		get { 
			// Each read reloads the stored value (default 1.0) and overwrites the cached field, so
			// the cache matches PlayerPrefs after any read.
			m_fBGMVolume = PlayerPrefs.GetFloat("BGMVolume", 1.0f);
			return m_fBGMVolume;
		}
		set {
			// Only a change from the cached value is saved and applied; before any read or write
			// the cache is 0.
			if (m_fBGMVolume != value)
			{
				m_fBGMVolume = value;
				PlayerPrefs.SetFloat("BGMVolume", m_fBGMVolume);
				PlayerPrefs.Save();

				if (Instance.m_pobjBGM != null)
				{
					Instance.m_pobjBGM.volume = m_fBGMVolume;
				}
			}
		}
	}
	
	// 设置音效音量
	public static float SFXVolume {
		get { 
			m_fSFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1.0f);
			// Reading also pushes the stored value to NGUITools.soundVolume, so a read is enough
			// to apply the saved sound-effect volume to UI sounds.
			NGUITools.soundVolume = m_fSFXVolume;
			return m_fSFXVolume;
		}
		set {
			if (m_fSFXVolume != value)
			{
				m_fSFXVolume = value;
				NGUITools.soundVolume = m_fSFXVolume;
				PlayerPrefs.SetFloat("SFXVolume", m_fSFXVolume);
				PlayerPrefs.Save();
			}
		}
	}
	
	// 设置背景音乐文件
	public static void PlayBGM(AudioClip clip)
	{
		if (Instance.m_pobjBGM == null)
		{
			GameObject bgmObj = new GameObject();
			bgmObj.transform.parent = Instance.transform;
            Instance.m_pobjBGM = bgmObj.AddComponent<AudioSource>();
			bgmObj.name = "BGM";
		}

		// A null clip stops playback but leaves the previous clip assigned, so DisableBGM = false
		// would replay that old clip.
		if (clip == null)
		{
			Instance.m_pobjBGM.Stop();
			return;
		}

		Instance.m_pobjBGM.clip = clip;
		Instance.m_pobjBGM.loop = true;
		Instance.m_pobjBGM.volume = BGMVolume;
		// The clip starts 0.1 seconds later and loops until stopped.
		Instance.m_pobjBGM.PlayDelayed(0.1f);

        // When music is disabled, the clip is still assigned and started and then paused at once,
        // so Coutuine can resume it later.
        if (DisableBGM)
        {
            Instance.m_pobjBGM.Pause();
        }
	}

	//停止播放
	public static void Stop()
	{ 
		if (Instance.m_pobjBGM != null)
		{
			Instance.m_pobjBGM.Stop();
		}
	}
	//暂停播放
	public static void Pausee()
	{ 
		if (Instance.m_pobjBGM != null)
		{
			Instance.m_pobjBGM.Pause();
		}
	}
	//继续播放
	public static void Coutuine()
	{ 
		if (Instance.m_pobjBGM != null)
		{
			Instance.m_pobjBGM.Play();
		}
	}

	//设置播放音量
	public static void SetVolume(float volume)
	{ 
		// Sets the global listener volume, which scales all audio, music and effects alike; unlike
		// the two volumes above, it is not saved.
		AudioListener.volume = volume;
	}
}
