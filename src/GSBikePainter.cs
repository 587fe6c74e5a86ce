/*
 * Applies a paint's material to every listed renderer, by default using the paint for GSApp's
 * selected bike.
 */
using UnityEngine;

public class GSBikePainter : MonoBehaviour
{
	public Renderer[] PartsToPaint;
	
	public void Paint(GSBikePaint bikePaint)
	{		
		foreach(MeshRenderer renderer in PartsToPaint)
		{		
			if(bikePaint)
			{				
				renderer.material = bikePaint.PaintMaterial;
			}	
		}
	}
	
	public void Paint()
	{
		Paint(GSApp.GetPaintSource());
	}
	
}
