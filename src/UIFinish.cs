using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ui finish.
/// </summary>
public class UIFinish : MonoBehaviour
{
	/// <summary>
	/// Game panel.
	/// </summary>
	public UIPanel game;

	/// <summary>
	/// Menu panel.
	/// </summary>
	public UIPanel menu;

	/// <summary>
	/// Music.
	/// </summary>
	public AudioClip music;

	/// <summary>
	/// Goods.
	/// </summary>
	public AudioClip[] goods;

	/// <summary>
	/// Bad.
	/// </summary>
	public AudioClip[] bads;

	/// <summary>
	/// The controller.
	/// </summary>
	public GSRideController controller;

	/// <summary>
	/// The time.
	/// </summary>
	public UILabel time;

	/// <summary>
	/// The points.
	/// </summary>
	public UILabel points;

	/// <summary>
	/// The scores.
	/// </summary>
	public UILabel scores;

	/// <summary>
	/// The coins.
	/// </summary>
	public UILabel coins;

	/// <summary>
	/// The moneys.
	/// </summary>
	public UILabel moneys;

	/// <summary>
	/// The stars.
	/// </summary>
	public UISlicedSprite[] stars;

	/// <summary>
	/// The cup.
	/// </summary>
	public UISlicedSprite cup;

	/// <summary>
	/// The rank.
	/// </summary>
	public UILabel rank;

	public GameObject fbConnect;

	/// <summary>
	/// Facebook share button.
	/// </summary>
	public UIButton facebookShare;

	public UIButton videoShare;

	public UILevelScores levelScores;
    
	/// <summary>
	/// Position of bike for effects.
	/// </summary>
	private Vector3 position;

    private bool shared;

	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected void Start()
    {
		useGUILayout = false;
	}

	/// <summary>
	/// Activate this instance.
	/// </summary>
	public void Activate()
    {
        AdMob.ShowBanner();
        AdMob.IncreaseTenCount();
        
        // A finished run clears the checkpoint so the next run starts from the beginning.
        GSRideController.checkpointData = null;
		// Undoes any slow motion from the race.
		Time.timeScale = 1.0f;
		Music.PlayMusic(music);

		var level = UI.CurrentLevel;

		var scoreInfo = new ScoreInfo();
		scoreInfo.level = level.scene;
		scoreInfo.time = level.LastTime;
		scoreInfo.points = level.LastPoints;
		scoreInfo.shadow = level.Shadow;
		scoreInfo.character = level.Character;
		scoreInfo.bike = level.Bike;

		if (ProductInfo.Instance.IsShowAd)
		{
			rank.text = Localizator.Get(LocalizatorStrings.Finish);
		}
		else
		{
			rank.text = string.Empty;
		}

		// Only times under 300 are reported; the rank then counts up from 0 over one second after
		// two seconds.
		if (scoreInfo.time < 300)
		{
			Server.ReportScore(scoreInfo, UI.CurrentLevel.OpponentScore, val => ComponentUtils.StartSafeCoroutine(this, animateTextValue(rank, val, Localizator.Get(LocalizatorStrings.Rank) + " #{0:#,##0}", 1, 2)));
		}
		else
		{
			rank.text = "...";
		}

		StartCoroutine(animate());

		StartCoroutine(checkButtons());
        // Sharing is allowed once per finish screen.
        shared = false;
	}

	/// <summary>
	/// Hiding the panel under a message stopped the button check; the run is not reported again.
	/// </summary>
	protected void OnMessageClosed()
	{
		StartCoroutine(checkButtons());
	}

	/// <summary>
	/// Polls every 0.2 s so the share and connect buttons follow the login state; share and connect
	/// appear only with an opponent score.
	/// </summary>
	private IEnumerator checkButtons()
	{
		while (true)
		{
            var showFacebook = !shared && Facebook.IsSessionValid() && UI.CurrentLevel.OpponentScore != null;
			facebookShare.gameObject.SetActive(showFacebook);
            fbConnect.SetActive(!Facebook.IsSessionValid() && UI.CurrentLevel.OpponentScore != null);
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Exit this instance.
	/// </summary>
	public void Exit()
    {
		UI.instance.LoadMainMenu();
	}

	/// <summary>
	/// Restart this instance.
	/// </summary>
	public void Restart()
    {
		UI.instance.ReloadLevel();
	}

	/// <summary>
	/// Next this instance.
	/// </summary>
	public void Next()
    {
		UI.instance.CheckNextLevel(UI.CurrentLevel);
	}

	/// <summary>
	/// Animate this instance.
	/// </summary>
	private IEnumerator animate()
    {
		time.text = 0.0f.ToString("#,##0.00");
		points.text = "0";
		scores.text = "0";
		coins.text = "0";
		moneys.text = "0";

		// Effects play 5 units above the camera.
		position = Camera.main.transform.position + Vector3.up * 5.0f;

		// The ride controller is destroyed so the bike no longer reacts to input here.
		Destroy(controller);
		controller = null;
        
		foreach (var star in stars)
		{
			star.spriteName = "star_no";
		}
		cup.spriteName = "cup_no";

		// Steps run one after another: result, time, points, coins, stars, scores, money.
		yield return StartCoroutine(animateState());

		yield return StartCoroutine(animateTextValue(time, UI.CurrentLevel.LastTime, "{0:#,##0.00}", 1));
		yield return StartCoroutine(animateTextValue(points, UI.CurrentLevel.LastPoints, "{0:#,##0}", 1));
		yield return StartCoroutine(animateTextValue(coins, UI.CurrentLevel.Coins, "{0:#,##0}", 1));

		yield return StartCoroutine(animateStars());

		yield return StartCoroutine(animateTextValue(scores, ProductInfo.Instance.CalculateScores(), "{0:#,##0}", 1));
		yield return StartCoroutine(animateTextValue(moneys, GSApp.Moneys, "{0:#,##0}", 1));
	}

	/// <summary>
	/// Animates the state.
	/// </summary>
	/// <returns>The state.</returns>
	private IEnumerator animateState()
    {
		var level = UI.CurrentLevel;
		// Win or lose is shown only against a real opponent; a lower time wins and an equal time
		// is a dead heat.
		if (level.OpponentScore != null && level.OpponentScore.userId != null)
		{
			if (level.OpponentScore.time > level.LastTime)
			{
				rank.text = Localizator.Get(LocalizatorStrings.YouWin);
				Sfx.PlayClipAtPoint(goods, position);
			}
			else if (level.OpponentScore.time == level.LastTime)
			{
				rank.text = Localizator.Get(LocalizatorStrings.DeadHeat);
				Sfx.PlayClipAtPoint(bads, position);
			}
			else
			{
				rank.text = Localizator.Get(LocalizatorStrings.YouLose);
				Sfx.PlayClipAtPoint(bads, position);
			}
		}

        yield return 0;
    }

	/// <summary>
	/// Animates the stars.
	/// </summary>
	/// <returns>The stars.</returns>
	private IEnumerator animateStars()
    {
		// Each earned star lights with a third-second pause; unearned stars stay off without
		// delay.
		if (UI.CurrentLevel.LastStars.IsSet(GSBonusPositions.First))
		{
            stars[0].spriteName = "star_yes";
			yield return new WaitForSeconds(0.33f);
		}
		else
		{
			stars[0].spriteName = "star_no";
		}

		if (UI.CurrentLevel.LastStars.IsSet(GSBonusPositions.Second))
		{
			stars[1].spriteName = "star_yes";
			yield return new WaitForSeconds(0.33f);
		}
		else
		{
			stars[1].spriteName = "star_no";
		}

		if (UI.CurrentLevel.LastStars.IsSet(GSBonusPositions.Third))
		{
			stars[2].spriteName = "star_yes";
			yield return new WaitForSeconds(0.33f);
		}
		else
		{
			stars[2].spriteName = "star_no";
		}

		// The cup lights only for a clear victory and is otherwise left as set.
		if (UI.CurrentLevel.LastClearVictory)
		{
			cup.spriteName = "cup_on";
			yield return new WaitForSeconds(0.33f);
		}
	}

	/// <summary>
	/// Animates the text value.
	/// </summary>
	/// <returns>The text value.</returns>
	/// <param name="label">Label.</param>
	/// <param name="value">Value.</param>
	/// <param name="format">Format.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="delay">Delay.</param>
	private IEnumerator animateTextValue(UILabel label, float value, string format, float duration, float delay = 0)
    {
		// Counts the label up from 0 to value over duration, then writes the exact value, e.g.
		// 12.34 shown as 12.34 at the end.
		if (delay > 0) 
			yield return new WaitForSeconds(delay);

		var time = 0.0f;
		while (time < duration)
		{
			label.text = string.Format(format, Mathf.Lerp(0, value, time / duration));
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
		}

		label.text = string.Format(format, value);
	}

	/// <summary>
	/// Shop this instance.
	/// </summary>
	private void Shop()
    {
		GA.CharacterShopFromMenu = false;
		UI.instance.ShowCustomization();
	}

	/// <summary>
	/// Updates the bike.
	/// </summary>
	private void Upgrade()
    {
		GA.BikeShopFromMenu = false;
		UI.instance.ShowBikeCustomization();
	}

	/// <summary>
	/// Facebooks the share.
	/// </summary>
	private void FacebookShare()
    {
        // The callback marks the share done and hides the button until the next finish.
        GSFacebook.Instance.ShareVictory(() =>
		{
			Resources.UnloadUnusedAssets();
            shared = true;
            var level = UI.CurrentLevel;
			Facebook.ShareVictory(level);
			facebookShare.gameObject.SetActive(false);
		});
	}

	private void VideoShare()
    {
	}
}
