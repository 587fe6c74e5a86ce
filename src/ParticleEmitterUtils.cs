/*
 * Lets an emitter's existing particles finish after the effect ends. It unparents the emitter,
 * stops emission and turns on autodestruct on its ParticleAnimator so the object removes itself
 * once its particles are gone. A null or destroyed emitter is ignored, and the object must have a
 * ParticleAnimator.
 */
using UnityEngine;

public static class ParticleEmitterUtils
{
	public static void Detach( this ParticleEmitter emitter )
	{
		if( emitter )
		{
			emitter.transform.parent = null;
	        emitter.GetComponent<ParticleAnimator>().autodestruct = true;
	        emitter.emit = false;
		}
	}
}
