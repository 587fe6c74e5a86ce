/*
 * A singleton background-music player that survives scene loads and crossfades. playMusic adds a
 * new AudioSource at volume 0 and makes it current. Update then fades current up toward maxVolume
 * and fades every other source down, destroying each one once it is silent, and needUpdate keeps
 * the fade running until every source settles. Enabled is stored in PlayerPrefs, and turning it
 * off fades current out as well.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    private const string key = "com.prilelor.music";
    private const float maxVolume = 0.5f;

    /// <summary>
    /// Null until first read, then cached. A missing PlayerPrefs key reads as 0, so music is on by
    /// default.
    /// </summary>
    private static bool? enabled;
    public static bool Enabled
    {
        get
        {
            if (!enabled.HasValue)
                enabled = PlayerPrefs.GetInt(key) == 0;

            return enabled.Value;
        }

        set
        {
            if (Enabled != value)
            {
                enabled = value;
                PlayerPrefs.SetInt(key, value ? 0 : 1);

                // Setting needUpdate makes the change fade in or out instead of switching at once.
                if (instance)
                    instance.needUpdate = true;
            }
        }
    }

    private static Music instance;

    public static Music Instance
    {
        get
        {
            if (!instance)
            {
                // AddComponent runs Awake right away, which already assigns instance and marks the
                // object DontDestroyOnLoad.
                var go = new GameObject("Music");
                instance = go.AddComponent<Music>();
            }
			return instance;
        }
	}
	
	public static void PlayMusic(AudioClip clip)
	{
		Instance.playMusic(clip);
	}
	
	public static void StopMusic()
	{
		Instance.stopMusic();
    }

    private AudioSource current;
    private bool needUpdate;

    protected void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);

        useGUILayout = false;
    }

    protected void Update()
    {
        if (needUpdate)
        {
            needUpdate = false;
            foreach (var source in gameObject.GetComponents<AudioSource>())
            {
                if (Enabled && (source == current))
                {
                    // The fade rate is maxVolume per second, so a full fade takes about one
                    // second; at 60 fps each frame changes the volume by about 0.0083.
                    source.volume += Time.deltaTime * maxVolume;
                    if (source.volume < maxVolume)
                        needUpdate = true;
                }
                else
                {
                    source.volume -= Time.deltaTime * maxVolume;
                    if (source.volume > 0)
                        needUpdate = true;
                    else if (source != current)
                        Destroy(source);
                }
            }
        }
    }
	
	private void playMusic(AudioClip clip)
	{
		// Asking for the clip that is already current does nothing, so the track does not restart.
		if( current == null || clip != current.clip )
		{
	        var source = gameObject.AddComponent<AudioSource>();
	        source.volume = 0;
	        source.clip = clip;
	        current = source;
	        needUpdate = true;
	        source.Play();
	        source.loop = true;
		}
	}
	
	private void stopMusic()
	{
	    // With no current source, every source fades out and is destroyed.
	    current = null;
	    needUpdate = true;
    }
}
