/*
 * Blows up on a hard impact, on a direct Explode call, or a random 0.4 to 1 second after receiving
 * Fall. Explode spawns a one-shot particle burst and a sound, then pushes every rigidbody within 5
 * units. Unless dontDie is set, it also sends Fall up the hierarchy of each nearby collider, so
 * other explosives in range can go off in turn.
 */
using UnityEngine;
using System.Collections;

public class Explosive : MonoBehaviour
{
    public ParticleEmitter emitterSource;
    public AudioClip[] clips;
    public float power = 1000f;

    public bool dontDie;

    bool failed;

    protected void Start()
    {
        gameObject.isStatic = false;
    }

    protected void OnCollisionEnter(Collision coll)
    {
        // 16 is a squared threshold, so the impact force sum must be longer than 4.
        if (coll.impactForceSum.sqrMagnitude > 16f)
        {
            Explode();
        }
    }

    protected IEnumerator Fall()
    {
        if (!failed)
        {
            failed = true;

            yield return new WaitForSeconds(Random.Range(0.4f, 1f));
            Explode();
        }
    }

    public void Explode()
    {
        var _transform = transform;
        var emitter = (ParticleEmitter)Instantiate(emitterSource, _transform.position, Quaternion.identity);
        emitter.Emit();
        ParticleEmitterUtils.Detach(emitter);

        Sfx.PlayClipAtPoint(clips, _transform.position);

        foreach (var coll in Physics.OverlapSphere(_transform.position, 5f))
        {
            if (!dontDie)
            {
                coll.SendMessageUpwards("Fall", SendMessageOptions.DontRequireReceiver);
            }

            var body = coll.rigidbody;

            if (body)
            {
                body.AddExplosionForce(power, _transform.position, 5f);
            }
        }

        Destroy(gameObject);
    }
}
