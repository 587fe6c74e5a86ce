/*
 * Reports gameplay and UI analytics through GaiBinding. The static GA class maps each Actions
 * value to an event name and sends session, click, purchase, level and in-app purchase events.
 * GAClick sends a click event with the action and label set on it. GAController starts and ends
 * the session with its own lifetime. Through Messenger events it tallies deaths and collected
 * bonus positions during a level, then reports them when the level is finished or exited.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	private const string categoryClick = "Click";
	private const string categoryEvent = "Event";

	private const string finishSuffix = "Finish";
	private const string mainMenuSuffix = "MainMenu";

	/// <summary>
	/// Read by GetName to add a suffix to shop event names, so the same purchase is reported
	/// differently depending on where the shop was opened.
	/// </summary>
	public static bool BikeShopFromMenu = true;
	public static bool CharacterShopFromMenu = true;

	private static Dictionary<Actions, string> actionsNames;

	static GA()
	{
		actionsNames = new Dictionary<Actions, string>
		{
			{Actions.MainMenu, mainMenuSuffix},
			{Actions.StopwatchPage, "StopwatchPage"},
			{Actions.BikeShop, "BikeShop"},
			{Actions.CharacterShop, "CharacterShop"},
			{Actions.GetMoreCoins, "GetMoreCoins"},
			{Actions.GetForFree, "GetForFree"},
			{Actions.GetMoreGames, "GetMoreGames"},
			{Actions.Finish, finishSuffix},
			{Actions.Exit, "Exit"},
			{Actions.FinishStar, "FinishStar"},
			{Actions.TimePlayed, "TimePlayed"},
			{Actions.Start, "Start"},
			{Actions.ClickFreeShopButton, "ClickFreeShopButton"},
			{Actions.ClickOtherGames, "ClickOtherGames"}
		
		};

	}


	/// <summary>
	/// Looks up the event name for an action. Only BikeShop and CharacterShop get a suffix:
	/// BikeShop with BikeShopFromMenu false gives "BikeShopFinish". Any action not in the map
	/// yields "unknown".
	/// </summary>
	private static string GetName(Actions action)
	{
		if (actionsNames.ContainsKey(action))
		{
			string name = actionsNames[action];

			if (action == Actions.BikeShop)
			{
				name += BikeShopFromMenu ? mainMenuSuffix : finishSuffix;
			}
			if (action == Actions.CharacterShop)
			{
				name += CharacterShopFromMenu ? mainMenuSuffix : finishSuffix;
			}
			
			return name;
		}
		
		return "unknown";

	}


	public static void Start()
	{
		GaiBinding.StartSession();
		GaiBinding.TrackPage("Game");
	}

	public static void End()
	{
		
		
		// Time.time is seconds since startup, rounded to the nearest whole second, so 123.6 is
		// sent as 124.
		GaiBinding.TrackEvent(categoryEvent, GetName(Actions.TimePlayed), "Time",
			Mathf.RoundToInt(Time.time));
		
		
		GaiBinding.TrackPage("End");
		GaiBinding.EndSession();
	}

	
	public static void ClickCount(Actions action, string label)
	{
		GaiBinding.TrackEvent(categoryClick, GetName(action), label);

	}

	public static void BikeShopPurchase(string[] args)
	{
		// Sends one click event per entry, each under the BikeShop name with its current suffix;
		// an empty array sends nothing.
		foreach (var v in args)
		{
			GaiBinding.TrackEvent(categoryClick, GetName(Actions.BikeShop), v);
		}
		
	}

	public static void CharacterShopPurchase(string[] args)
	{
		foreach (var v in args)
		{
			GaiBinding.TrackEvent(categoryClick, GetName(Actions.CharacterShop), v);
		}
	}

	public static void LevelStartInfoCommit(string level)
	{
		GaiBinding.TrackEvent(categoryEvent, GetName(Actions.Start), level, 0);
	}

	public static void LevelEndInfoCommit(bool complete, string level, int deathCount, int starsCount)
	{
		// A completed level sends two events, one valued with the death count and one with the
		// star count; an exit sends a single Exit event with the death count.
		if (complete)
		{

			GaiBinding.TrackEvent(categoryEvent, GetName(Actions.Finish), level, deathCount);	
			GaiBinding.TrackEvent(categoryEvent, GetName(Actions.FinishStar), level, starsCount);
		}
		else
		{
			GaiBinding.TrackEvent(categoryEvent, GetName(Actions.Exit), level, deathCount);
		}

	}

	public static void IAP(string transactionId, string itemName, float itemPrice)
	{
		GaiBinding.TrackIap(transactionId, itemName, itemPrice, "TX3 COINS");
	}



	public enum Actions
	{
		MainMenu,
		StopwatchPage,
		BikeShop,
		CharacterShop,
		GetMoreCoins,
		GetForFree,
		GetMoreGames,
		Finish,
		Exit,
		FinishStar,
		TimePlayed,
		Start,
		ClickFreeShopButton,
		ClickOtherGames
		
	}



}

public class GAClick : MonoBehaviour
{
	public GA.Actions Action;
	public string Label;

	void OnClick()
	{
		GA.ClickCount(Action, Label);
	}
}

public class GAController : MonoBehaviour
{

	private int deathCount;
	/// <summary>
	/// Union of bonus positions taken in the current level; a position collected twice still counts
	/// once when GetFlagsCount tallies the set bits.
	/// </summary>
	private GSBonusPositions stars;

	void Start()
	{
		GA.Start();
	}

	void OnApplicationQuit()
	{
		GA.End();
	}

	void OnEnable()
	{
		// The same handlers are removed in OnDisable, so a disabled controller stops tallying and
		// the static Messenger keeps no stale references.
		Messenger.AddListener("OnForceLevelExit", OnExit);
		Messenger<GSFinishPoint>.AddListener("FinishPoint", OnFinishPoint);
		Messenger<GSBonus>.AddListener("OnBonus",OnBonus);
		Messenger<GSBike>.AddListener("BikeDied",OnBikeDied);

	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnForceLevelExit", OnExit);
		Messenger<GSFinishPoint>.RemoveListener("FinishPoint", OnFinishPoint);
		Messenger<GSBonus>.RemoveListener("OnBonus", OnBonus);
		Messenger<GSBike>.RemoveListener("BikeDied", OnBikeDied );
	}
	
	void OnExit()
	{
		// The level is reported before ClearValues resets the tallies, so the next level starts
		// from zero deaths and no stars.
		GA.LevelEndInfoCommit(false, UI.CurrentLevel.Title, deathCount, stars.GetFlagsCount());
		ClearValues();
	}

	void OnFinishPoint(GSFinishPoint dummy)
	{
		GA.LevelEndInfoCommit(true, UI.CurrentLevel.Title, deathCount, stars.GetFlagsCount());
		ClearValues();
	}

	void OnBonus(GSBonus bonus)
	{
		// A bitwise OR merges the bonus position into the set; adding a position already held
		// leaves the set unchanged.
		stars |= bonus.Position;
	}

	void OnBikeDied(GSBike dummy)
	{
		deathCount++;
	}

	void ClearValues()
	{
		deathCount = 0;
		stars = GSBonusPositions.None;
	}



}
