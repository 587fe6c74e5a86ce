/*
 * Check music crossfading, the reused pool of sound-effect sources and Sfx volume, using clips
 * that carry only a name and stepping time between checks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    [Fact]
    public void MusicCrossfadesAndKeepsItsSwitch()
    {
        var first = Clip("first");
        Music.PlayMusic(first);
        Seconds(1.1f);
        var source = Music.Instance.GetComponent<AudioSource>();
        Assert.InRange(source.volume, 0.5f, 0.51f);

        // The crossfade briefly runs two AudioSources on the music object; 1.2 seconds later only
        // the new track's source is left.
        Music.PlayMusic(Clip("second"));
        Frames(2);
        Assert.Equal(2, Music.Instance.GetComponents<AudioSource>().Length);
        Seconds(1.2f);
        var left = Music.Instance.GetComponents<AudioSource>();
        Assert.Single(left);
        Assert.Equal("second", left[0].clip.name);

        // Switching music off fades that source to zero and saves the switch under
        // com.prilelor.music.
        Music.Enabled = false;
        Seconds(1.2f);
        Assert.Equal(0f, left[0].volume, 2);
        Assert.Equal(1, PlayerPrefs.GetInt("com.prilelor.music"));
    }

    [Fact]
    public void SfxQueueReusesItsOldestSourceAfterTen()
    {
        var clips = Enumerable.Range(0, 11).Select(i => Clip("c" + i)).ToArray();
        // Ten clips fill the pool, and the eleventh takes over the source of c0, the oldest, and
        // moves it to its point; with effects off, a further clip changes nothing.
        for (int i = 0; i < 10; i++) SfxQueue.PlayClipAtPoint(clips[i], Vector3.zero);
        var sources = SfxQueue.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal(10, sources.Length);
        var oldest = sources.First(s => s.clip == clips[0]);

        SfxQueue.PlayClipAtPoint(clips[10], Vector3.one);
        Assert.Equal(10, SfxQueue.Instance.GetComponentsInChildren<AudioSource>().Length);
        Assert.Equal(clips[10], oldest.clip);
        Assert.Equal(Vector3.one, oldest.transform.position);

        Sfx.Enabled = false;
        SfxQueue.PlayClipAtPoint(clips[0], Vector3.zero);
        Assert.Equal(clips[10], oldest.clip);
    }

    [Fact]
    public void SfxVolumeFollowsEnabledAndMute()
    {
        var go = new GameObject("Sound");
        var source = go.AddComponent<AudioSource>();
        go.AddComponent<Sfx>();
        // Volume reads 1 by default and 0 while muted or switched off; the switch is saved under
        // com.prilelor.sfx.
        Frames(1);
        Assert.Equal(1f, source.volume);
        Sfx.Mute = true;
        Assert.Equal(0f, source.volume);
        Sfx.Mute = false;
        Sfx.Enabled = false;
        Assert.Equal(0f, source.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("com.prilelor.sfx"));
    }
}
