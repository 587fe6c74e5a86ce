/*
 * Makes an object shatter when it is hit hard enough or receives Activate. Die runs only once,
 * guarded by died. It can wait delay seconds first, then detaches the object and strips its
 * colliders, spawns particle effects, and throws ten random Fragment copies outward. It then plays
 * a death clip through SfxQueue, places the ruine prefab where the object stood and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

public class Breakable : MonoBehaviour
{
    public float delay;
    public float impactForceSum = 1f;

    public GameObject ruine;

    public Fragment[] fragments;
    public ParticleEmitter[] emitters;
    public AudioClip[] dieClips;

    bool died;

    protected void Start()
    {
        useGUILayout = false;
    }

    protected void OnCollisionEnter(Collision collision)
    {
        // Squared lengths are compared to avoid a square root: with impactForceSum 2 the threshold
        // is 4, so a force sum of (0,3,0), squared length 9, breaks it.
        if (collision.impactForceSum.sqrMagnitude > (impactForceSum * impactForceSum))
        {
            StartCoroutine(Die());
        }
    }

    void Activate()
    {
        StartCoroutine(Die());
    }

    public IEnumerator Die()
    {
        if (!died)
        {
            // The flag is set before the delay, so a second hit or Activate during the wait does
            // not start another break.
            died = true;

            if (delay > 0)
                yield return new WaitForSeconds(delay);

            var _transform = transform;
            _transform.parent = null;

            foreach (var coll in gameObject.GetComponentsInChildren<Collider>())
                Destroy(coll);

            foreach (var emitter in emitters)
            {
                var emitterFilter = emitter.GetComponent<MeshFilter>();

                // An emitter with a MeshFilter is cloned onto every mesh of this object, takes
                // that mesh's shape and bursts once before being detached. An emitter without one
                // is spawned at the object's position and left emitting.
                if (emitterFilter)
                {
                    foreach (var filter in gameObject.GetComponentsInChildren<MeshFilter>())
                    {
                        var e = (ParticleEmitter)Instantiate(emitter);
                        var t = e.transform;

                        t.parent = filter.transform;
                        t.localScale = Vector3.one;
                        t.localPosition = Vector3.zero;
                        t.localRotation = Quaternion.identity;

                        var f = e.GetComponent<MeshFilter>();
                        f.sharedMesh = filter.sharedMesh;

                        e.Emit();
                        e.emit = false;
                        ParticleEmitterUtils.Detach(e);
                    }
                }
                else
                {
                    var e = (ParticleEmitter)Instantiate(emitter);
                    var t = e.transform;
                    t.position = _transform.position;
                    e.emit = true;
                }
            }

            for (int i = 0; i < 10; i++)
            {
                var source = fragments.RandomItem();
                var frag = (Fragment)Instantiate(source, _transform.position + Random.insideUnitSphere, Random.rotation);

                Vector3 semiSphere = Random.insideUnitSphere;
                // Making y non-negative keeps fragments flying upward or sideways, never downward
                // at the start.
                semiSphere.y = Mathf.Abs(semiSphere.y);

                frag.velocity = semiSphere * Random.Range(5, 10);
                frag.angularVelocity = Random.insideUnitSphere * Random.Range(2, 5); 
            }

            SfxQueue.PlayClipAtPoint(dieClips, _transform.position);

            Instantiate(ruine, _transform.position, _transform.rotation);
            Destroy(gameObject);
        }
    }
}
