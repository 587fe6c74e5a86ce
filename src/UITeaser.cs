/*
 * Countdown panel that moves on to nextPanel after lifetime seconds, with a button that opens the
 * full-version page.
 */
using UnityEngine;

public class UITeaser : MonoBehaviour {
	public UILabel countdown;
	public GameObject nextPanel;
	public float lifetime = 3.0f;
	private float time;

	void Awake() {
		useGUILayout = false;
	}

	void Activate() {
		print("teaser activated");
		countdown.text = lifetime > 0.0f ? string.Format(Localizator.Get(LocalizatorStrings.NsecLeft), lifetime) : Localizator.Get(LocalizatorStrings.LoadingLevel);
		time = 0;
		if(lifetime > 0.0f) {
			// The first tick comes after one second, then one every second. With lifetime 3 the
			// label reads 3, 2, 1, 0, and the third tick shows nextPanel and stops the repeat. A
			// lifetime of zero or less starts no timer.
			InvokeRepeating("minusSec", 1, 1);
		}
	}

	void minusSec() {
		time++;
		countdown.text = string.Format(Localizator.Get(LocalizatorStrings.NsecLeft), lifetime - time);
		if(time >= lifetime) {
			UI.instance.ShowPanel(nextPanel);
			CancelInvoke("minusSec");
			print("teaser shut down");
		}
	}

	protected void GetFullVersion()
	{
		Debug.LogWarning("Buy full version");
		Application.OpenURL(ProductInfo.Instance.GetFullVersionUrl());
	}
}
