/*
 * Forwards each collision of this bone to its ragdoll, when one is assigned.
 */
using UnityEngine;

public class GSBone : MonoBehaviour
{
	public GSRagdoll ragdoll;

	void Awake()
	{
		base.useGUILayout = false;
	}
	
    protected void OnCollisionEnter(Collision coll)
	{
		if(ragdoll)
		{
        	ragdoll.OnBoneCollision(coll);
		}
	}
}
