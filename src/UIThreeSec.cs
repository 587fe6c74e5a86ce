/*
 * Draws attention to a tip by spinning and pulsing a glow once. Awake uses showCondition and GSApp
 * state to decide whether the tip already counts as shown; OnEnable animates only if it does not.
 * OnDisable restores the glow's alpha and scale and this object's scale.
 */
using UnityEngine;
using System.Collections;

public class UIThreeSec : MonoBehaviour {
	public UIWidget glow;
	public ShowCondition showCondition;
	public float ratio = 1.5f;

	private bool shown;
	private Transform _transform;
	private float defaulfAlpha;
	private Vector3 defaultScale;

	void Awake() {
		useGUILayout = false;

		_transform = transform;
		
		switch(showCondition)
		{
		case ShowCondition.facebookTip:
			if(!GSApp.ShouldFacebookTipAppear)
			{
				shown = true;
			}
			break;
		case ShowCondition.moneyTip:
			if(!GSApp.ShouldAddMoreCoinsAppear)
			{
				shown = true;
			}
			break;
		case ShowCondition.fbOnFinish:
			// Counts as shown when auto-connect is on, or after more than 3 races unless the count
			// exceeds 3 by a multiple of 10. With auto-connect off, it glows at 3 races or fewer
			// and at 13, 23 or 33, but not at 5.
			if(GSApp.FacebookAutoConnect || GSApp.TotalRaces > 3 && (GSApp.TotalRaces <= 3 || (GSApp.TotalRaces - 3) % 10 != 0))
			{
				shown = true;
			}
			break;
		case ShowCondition.Default:
			shown = false;
			break;
		}
		
		defaulfAlpha = glow.alpha;
		defaultScale = glow.transform.localScale;
	}

	void OnEnable() {
		if(!shown)
		{
			StartCoroutine(animateGlow());
		}
		else
		{
			OnDisable();
		}
	}

	void OnDisable()
	{
		glow.alpha = defaulfAlpha;
		glow.transform.localScale = defaultScale;
		gameObject.transform.localScale = Vector3.one;
	}
	
	IEnumerator animateGlow() {
		yield return new WaitForSeconds(1.0f);
		Rotation rot = glow.gameObject.AddComponent(typeof(Rotation)) as Rotation;
		rot.localy = true;
		rot.speed = 45;
		rot.axis = new Vector3(0, 0, 1f);
		// Set once the spin starts, so a later OnEnable only resets the visuals instead of pulsing
		// again.
		shown = true;
		for(int i = 0; i < 5; i++) {
			yield return StartCoroutine(fadeFromTo(1.0f, ratio, .2f));
			yield return StartCoroutine(fadeFromTo(ratio, 1.0f, .4f));
			yield return new WaitForSeconds(1.0f);
		}
	}

	IEnumerator fadeFromTo(float start, float end, float dur) {
		float time = 0;
		while(time < dur) {
			time += Time.deltaTime;
			// Values are multiples of the starting ones: with ratio 1.5, an alpha of 0.4 rises to
			// 0.6 in 0.2 s and falls back in 0.4 s.
			glow.alpha = Mathf.Lerp(start * defaulfAlpha, end * defaulfAlpha, time / dur);
			glow.transform.localScale = defaultScale * Mathf.Lerp(start, end, time / dur);
			_transform.localScale = Vector3.one * Mathf.Lerp(start, end, time / dur);
			yield return null;
		}
		glow.alpha = Mathf.Lerp(start * defaulfAlpha, end * defaulfAlpha, 1.0f);
		glow.transform.localScale = defaultScale * Mathf.Lerp(start, end, 1.0f);
	}
}
