/*
 * Gives the preview character the rider configuration stored in GSApp.Character when it starts.
 */
using UnityEngine;

public class UIRider : MonoBehaviour {
	public GSCharacter character;
	public Transform bikeHolder;

	// Use this for initialization
	void Start () {
		useGUILayout = false;
		character.Config = GSApp.Character;
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}
}
