/*
 * A pooled one-shot sound player. A persistent singleton keeps up to size (10) child AudioSources
 * in a FIFO queue, and once the queue is full each new sound reuses the oldest source, cutting off
 * whatever it was playing. Each new source gets an Sfx component, so global mute and enable
 * changes also apply to it. Nothing plays while Sfx.Enabled is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SfxQueue : MonoBehaviour
{
    private static SfxQueue instance;

    public static SfxQueue Instance
    {
        get
        {
            if (!instance)
            {
                var go = new GameObject("SfxQueue");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SfxQueue>();
            }
            return instance;
        }
    }

    public static void PlayClipAtPoint(AudioClip[] clips, Vector3 point)
    {
        if (Sfx.Enabled && (clips != null))
            Instance.Play(ArrayUtils.RandomItem(clips), point);
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 point)
    {
        // This overload has no check of its own; Play checks Sfx.Enabled.
        Instance.Play(clip, point);
    }

    private int size = 10;
    private Queue<AudioSource> sources = new Queue<AudioSource>();

    public void Play(AudioClip clip, Vector3 point)
    {
        if (Sfx.Enabled)
        {
            AudioSource source;

            // For example, the 11th call dequeues the source used by the 1st call, plays on it,
            // then puts it back at the end of the queue.
            if (sources.Count >= size)
                source = sources.Dequeue();
            else
            {
                var go = new GameObject("AudioSource");
                go.transform.parent = transform;
                source = go.AddComponent<AudioSource>();

                // The added Sfx sets this source's volume from the current settings in its Start.
                go.AddComponent<Sfx>();
            }

            source.playOnAwake = false;
            source.transform.position = point;
            source.clip = clip;
            source.Play();

            sources.Enqueue(source);
        }
    }
}
