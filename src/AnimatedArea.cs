/*
 * Trigger area that keeps its Animation components stopped until a collider enters, then plays
 * them. With Multiple off it fires only once, and with StopToExit on the animations stop again
 * when a collider leaves.
 */
using UnityEngine;

public class AnimatedArea : MonoBehaviour
{
    public Animation[] animations;
    public bool StopToExit;
    public bool Multiple;

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawCube(transform.position, Vector3.one);
    }

    protected void Start()
    {
        useGUILayout = false;

        // If the list is empty or unset, it uses every Animation on this object and its children.
        if (animations == null || animations.Length == 0)
            animations = GetComponentsInChildren<Animation>();

        foreach (var a in animations)
        {
            if (a) a.Stop();
        }
    }

    protected void OnTriggerEnter(Collider coll)
    {
        foreach (var a in animations)
        {
            if (a) a.Play();
        }

        // Only this component is removed, so the enter and exit handling ends while the animations
        // keep playing.
        if (!Multiple)
            Destroy(this);
    }

    protected void OnTriggerExit(Collider coll)
    {
        if (StopToExit)
            foreach (var a in animations)
            {
                if (a) a.Stop();
            }
    }
}
