/*
 * Options panel. While it is shown, it polls the Facebook session every tenth of a second and
 * shows the logout button only when logged in. It also handles clearing progress, restoring
 * purchases, Facebook logout and opening the support page.
 */
using UnityEngine;
using System.Collections;

public class UIOptions : MonoBehaviour {
	public UICheckbox music;
	public UICheckbox effects;
	public UICheckbox accel;
	public UICheckbox largeButtons;
	public UICheckbox transparentShadow;
	public UIButton facebookLogout;

	void Start () {
	}

	void Activate()
	{
		StartCoroutine(checkButtons());
	}

	// Hiding the panel under a message stopped the button check.
	void OnMessageClosed()
	{
		StartCoroutine(checkButtons());
	}

	/// <summary>
	/// The loop never ends by itself; it stops only when deactivation stops the object's
	/// coroutines, which is why Activate and OnMessageClosed start it again.
	/// </summary>
	IEnumerator checkButtons()
	{
		while(true)
		{
			facebookLogout.gameObject.SetActive(Facebook.IsSessionValid());
			yield return new WaitForSeconds(.1f);
		}
	}

	public void ClearAllData()
	{
		UI.instance.Quest(
			Localizator.Get(LocalizatorStrings.ClearData),
			Localizator.Get(LocalizatorStrings.ClearProgressRequest),
			delegate(bool res)
		{
			// Only a yes answer clears anything. Progress and both first-run flags are reset
			// together, then a success message is shown.
			if(res)
			{
				ProductInfo.Instance.Clear();
				GSApp.HasDefaultControlChoised = false;
				GSApp.HasEverTutorialShow = false;
				UI.instance.Message(Localizator.Get(LocalizatorStrings.ClearData), Localizator.Get(LocalizatorStrings.ClearDataSuccess), null);
			}
		}, false);
	}

	public void RestorePurchases()
	{
		GSInappAndroid.RestorePurchases();
	}

	private void FacebookLogout()
	{
		GSApp.FacebookAutoConnect = false;
		Facebook.Logout();
	}

	private void Support()
	{
		Application.OpenURL(ProductInfo.Instance.supportUrl);
	}
}
