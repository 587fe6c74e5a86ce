/*
 * Controls sound-effect volume per object and provides static play helpers. There are two global
 * switches: Enabled, stored in PlayerPrefs with 0 meaning on, and Mute, which is held only at
 * runtime. Changing either one pushes the new volume to every Sfx found in the scene, so an
 * attached AudioSource plays at 1 only when Enabled is true and Mute is false. The PlayClipAtPoint
 * helpers check Enabled but not Mute.
 */
using UnityEngine;

public class Sfx : MonoBehaviour
{
    private const string key = "com.prilelor.sfx";

    private static bool mute = false;
    public static bool Mute
    {
        get
        {
            return mute;
        }

        set
        {
            if (mute != value)
            {
                mute = value;
                foreach (var sfx in FindSceneObjectsOfType(typeof(Sfx)))
                    (sfx as Sfx).OnSfxEnabledChanged();
            }
        }
    }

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
                foreach (var sfx in FindSceneObjectsOfType(typeof(Sfx)))
                    (sfx as Sfx).OnSfxEnabledChanged();
            }
        }
    }

    public static void PlayClipAtPoint(AudioClip[] clips, Vector3 point)
    {
        if (Enabled && (clips != null))
            PlayClipAtPoint(ArrayUtils.RandomItem(clips), point);
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 point)
    {
        if (Enabled && clip)
            AudioSource.PlayClipAtPoint(clip, point);
    }
	
	protected void Start()
	{
		 // Start applies the current settings, so an Sfx created after a change still gets the
		 // right volume.
		 OnSfxEnabledChanged();
	}
	
	protected void OnSfxEnabledChanged()
	{
		// Objects without an AudioSource are skipped.
		if( audio )
			audio.volume = Enabled && !mute ? 1 : 0;
	}
}
