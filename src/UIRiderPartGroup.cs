/*
 * Clicking this tab tells the parent UICustomize which part group was chosen.
 */
using UnityEngine;

public class UIRiderPartGroup : MonoBehaviour {
	public GSRiderPart.Group group;
	public UISprite splash;

	void OnClick()
	{
		var custom = ComponentUtils.GetParentComponent<UICustomize>(this);
		custom.GroupSelected(group);
	}
}
