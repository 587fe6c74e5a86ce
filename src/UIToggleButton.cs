using UnityEngine;

/// <summary>
/// Two-state button stored in UserPrefs under Option; the sprite follows the state.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class UIToggleButton : MonoBehaviour 
{
	public UserPrefs.Options Option;

	public UISlicedSprite Sprite;
	public string SpriteNameTrue;
	public string SpriteNameFalse;

	private bool state; 
	public bool State { get { return state; } }
	
	void OnEnable ()
	{
		// Reads the saved state each time the toggle is shown, before setting the sprite, so
		// it follows a change made elsewhere and the first frame is correct.
		GetSavedState();
		UpdateSpriteImage();
	}

	public void OnToggleChange ()
	{
		state = !state;
		UpdateSpriteImage();
		UserPrefs.Set(Option, state);
	}

	private void GetSavedState()
	{
		state = UserPrefs.Get(Option);
	}

	private void UpdateSpriteImage()
	{
		if(state)
		{
			Sprite.spriteName = SpriteNameTrue;
		}
		else
		{
			Sprite.spriteName = SpriteNameFalse;
		}
	}


}
