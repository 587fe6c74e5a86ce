/*
 * Destroys this object when a hard enough collision comes from a layer in the mask, or when Die is
 * started from elsewhere. Die runs only once. It waits, detaches the object, removes its
 * colliders, spawns particle effects, plays a sound and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Destroyable : MonoBehaviour {
    public float timer;
    public ParticleEmitter[] emitters;
    public AudioClip[] dieClips;
    public float impactForceSum = 1;
    /// <summary>
    /// A value of -1 sets every bit, so by default collisions on every layer are checked.
    /// </summary>
    public LayerMask mask = -1;
    
    bool died = false;
    
    protected void Start() { }

	protected void OnCollisionEnter(Collision collision) {
    	
    	// Shifts 1 by the other object's layer to test that layer's bit in the mask.
    	if((1 << collision.gameObject.layer & mask.value) > 0) {
        	// Only the part of the impulse along the first contact normal counts; squares are
        	// compared, so a threshold of 2 is passed by a projected length above 2, that is a
        	// squared length above 4.
        	Vector3 vector3 = Vector3.Project(collision.impactForceSum, collision.contacts[0].normal);
        	print("collision " + vector3);
        	if(vector3.sqrMagnitude > impactForceSum * impactForceSum)
            	StartCoroutine(Die());
        }
	}
	
	public IEnumerator Die() {
	    // died stops a second collision or trigger from running the teardown again while the timer
	    // is still waiting.
	    if(!died) {
	        died = true;
		    if(timer > 0) yield return new WaitForSeconds(timer);
		    Transform trans = transform;
		    trans.parent = null;
		    // Colliders are removed first, so the dying object causes no more collisions during
		    // the wait-free teardown.
		    foreach(Collider collider in gameObject.GetComponentsInChildren<Collider>())
		        Destroy(collider);
		    foreach(ParticleEmitter emitter in emitters) {
		        MeshFilter emitterFilter = emitter.GetComponent<MeshFilter>();
		        // An emitter with a MeshFilter gets one copy per child mesh, shaped by that mesh
		        // and emitting one burst; an emitter without one gets a single copy at the
		        // object's position that keeps emitting.
		        if(emitterFilter) {
		            foreach(MeshFilter filter in gameObject.GetComponentsInChildren<MeshFilter>()) {
		                ParticleEmitter e = (ParticleEmitter) Instantiate(emitter);
		                Transform t = e.transform;
		                t.parent = filter.transform;
		                t.localScale = Vector3.one;
		                t.localPosition = Vector3.zero;
		                t.localRotation = Quaternion.identity;
		                MeshFilter f = e.GetComponent<MeshFilter>();
		                f.sharedMesh = filter.sharedMesh;
		                e.Emit();
		                e.emit = false;
		                ParticleEmitterUtils.Detach(e);
                    }
		        }else {
		            ParticleEmitter e = (ParticleEmitter) Instantiate(emitter);
		            Transform t = e.transform;
		            t.position = trans.position;
		            e.emit = true;
		        }
		    }
		    Sfx.PlayClipAtPoint(dieClips, trans.position);
    		Destroy(gameObject);
    		yield break;
		}
	}
}
