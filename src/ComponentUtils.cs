/*
 * Extension helpers for Unity components and transforms: starting a coroutine only when the
 * behaviour can run, finding a component up the parent chain, finding a tagged camera, cloning
 * with optional reparenting, looking up and enumerating children, and destroying children. None of
 * the helpers keeps any state. CloneToFather chains Clone and MoveToFather, so the copy ends up
 * under the new parent with an identity local transform.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public static class ComponentUtils
{	
	/// <summary>
	/// When the object is inactive or the behaviour is disabled this returns null and starts
	/// nothing, so callers must handle a null Coroutine. activeSelf reads only this object's own
	/// flag, not its parents'.
	/// </summary>
	public static Coroutine StartSafeCoroutine ( this MonoBehaviour comp, IEnumerator coroutine )
    {
		if( comp.gameObject.activeSelf && comp.enabled )
		{
			return comp.StartCoroutine( coroutine );
		}
		else
			return null;
	}
	
	public static T GetParentComponent< T >( this Component comp ) where T : Component
	{
		Transform trans = comp.transform;
		// The search starts on the component's own transform, so a match on the object itself wins
		// over any ancestor, and null comes back only after the root has been checked.
		while( trans != null )
		{
			T cur = trans.GetComponent< T >();
			if( cur )
				return cur;

			trans = trans.parent;
		}
		
		return null;
	}

    public static Camera GetUICamera()
    {
        // Camera.allCameras lists only enabled cameras, so a disabled UI camera is never found and
        // the first tagged match is returned.
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.gameObject.tag == "UICamera")
                return cam;
        }
        return null;
    }

    public static T Clone< T >( this T source ) where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.Instantiate( source );
    }

    /// <summary>
    /// Unlike the generic overload, this one copies the source name so the clone does not carry the
    /// "(Clone)" suffix that Instantiate adds.
    /// </summary>
    public static GameObject Clone( this GameObject source )
    {
        var clone = (GameObject)UnityEngine.Object.Instantiate( source );
        clone.name = source.name;
        return clone;
    }

    public static T CloneToFather< T >( this T source, Transform father ) where T : Component
    {
        // T is a Component here, so this resolves to the generic Clone; Instantiate copies the
        // whole GameObject and returns the matching component on the copy, keeping the "(Clone)"
        // name.
        var _clone = source.Clone();
        _clone.transform.MoveToFather( father );
        return _clone;
    }

    public static Transform MoveToFather( this Transform source, Transform father )
    {
        // Setting parent keeps the world transform, so the three resets below are needed to place
        // the child at the father's origin with no extra scale or rotation.
        source.parent = father;
        source.localScale = Vector3.one;
        source.localPosition = Vector3.zero;
        source.localRotation = Quaternion.identity;

        return source;
    }

    public static Transform GetChildByName( this Transform trans, string childName )
    {
        for( int i = 0; i < trans.GetChildCount(); ++i )
        {
            var child = trans.GetChild( i );

            if( child.gameObject.name == childName )
                return child;
        }

        return null;
    }

    public static IEnumerator<Transform> Children( this Transform trans )
    {
        for( int i = 0; i < trans.GetChildCount(); ++i )
            yield return trans.GetChild( i );
    }
	
	/// <summary>
	/// Only the matching components are destroyed, not their GameObjects; GetComponentsInChildren
	/// also includes the object's own components.
	/// </summary>
	public static void DestroyChildren< T >( this Component comp ) where T : Component
	{
		foreach( var child in comp.GetComponentsInChildren< T >() )
			GameObject.Destroy( child );
	}
	
	public static void DestroyChildren< T >( this GameObject obj ) where T : Component
	{
		foreach( var child in obj.GetComponentsInChildren< T >() )
			GameObject.Destroy( child );
	}
	
	public static void Clear( this Transform trans )
	{
		// Children are copied to a list first so that enumerating the transform is not affected by
		// the destruction; Destroy is deferred, so the children still exist until the frame ends.
		var objs = new List< Transform >();
		foreach( Transform child in trans )
			objs.Add( child );
		
		foreach( var obj in objs )
			GameObject.Destroy( obj.gameObject );
	}
	
}
