/*
 * On Ok, the message is closed, the message panel is hidden through the UI, and then the optional
 * handler runs.
 */
using UnityEngine;

public class UIMessage : MonoBehaviour {
	#region Fields and Properties

	public UILabel title;
	public UILabel text;
	public UIPanel prev;
	public System.Action handler;

    #endregion

    #region Button actions

    protected void Ok()
    {
        gameObject.SetActive(false);
        UI.instance.HideMessagePanel();
		if (handler != null)
			handler();
	}

	#endregion
}
