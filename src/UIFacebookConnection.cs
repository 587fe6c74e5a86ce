using UnityEngine;

/// <summary>
/// Facebook connection dialog.
/// </summary>
public class UIFacebookConnection : MonoBehaviour
{
	public UIMenu main;
	
	/// <summary>
	/// Clicks count.
	/// </summary>
	private int clicks;

	/// <summary>
	/// Raises the activate event.
	/// </summary>
	private void Activate()
	{
		// Each showing of the dialog counts as one invite prompt.
		GSApp.FacebookInviteCount++;
		clicks = 0;
	}

	/// <summary>
	/// Connect this instance.
	/// </summary>
	private void Connect()
    {
        // Login is started and the menu shown without waiting for the result.
        GSFacebook.Instance.Login();
		UI.instance.ShowPanel(main);
	}

	/// <summary>
	/// No thanks.
	/// </summary>
	private void NoThanks()
    {
		UI.instance.ShowPanel(main);
	}
}
