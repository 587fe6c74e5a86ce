/*
 * Each frame copies the main camera's rotation onto the sky object, so the separate sky camera
 * looks in the same direction as the player's view. cameraEnabled turns that sky camera on or off.
 * Find returns the first Sky that Unity finds, or null.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{
	public Camera skyCamera;
	
	private Transform mainCamera;
	
	private Transform _transform;
	
	public static Sky Find()
	{
		return (Sky)FindObjectOfType( typeof( Sky ) );
	}
			
	public bool cameraEnabled
	{
		get
		{
			return skyCamera.enabled;
		}
		
		set
		{
			skyCamera.enabled = value;
		}
	}
	
	protected void Awake()
	{
	}
	
	protected void Start() 
	{
		_transform = transform;
		// Camera.main is the first enabled camera tagged MainCamera; if there is none at Start,
		// this line throws.
		mainCamera = Camera.main.transform;
	}
	
	protected void Update() 
	{
		_transform.rotation = mainCamera.rotation;
	}
}
