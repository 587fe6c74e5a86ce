/*
 * Keeps the player's persistent state and game economy. A lazily created singleton component
 * survives scene loads and runs time-scale fades. Static properties backed by PlayerPrefs hold
 * coins, counters, one-time reward flags, tip conditions and the selected bike and character.
 * Every money change goes through the Moneys setter, so Buy, Earn and the reward flags all raise
 * MoneysChanged. Bike prefabs are resolved from the part of a bike config before its first
 * underscore, while paint assets use the whole config.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using PreviewLabs2;


public class GSApp : MonoBehaviour
{
	/// <summary>
	/// One shared factor scales three values: the level coin reward, the base star prize and the
	/// extra prize for a newly captured bonus position.
	/// </summary>
	private const float _coinsMultiplier = 3f;
	
	public const string _defaultCharacterShoes	= "Shoes_1";
	public const string _defaultCharacterGloves	= "Gloves_1";
	public const string _defaultCharacterHelmet	= "Helmet_1";
	public const string _defaultCharacterBody	= "Body_14";
	public const string _defaultCharacterLegs	= "Legs_1";
	
	/// <summary>
	/// Built on first read by joining the five default part names with "|", which gives
	/// "Shoes_1|Gloves_1|Helmet_1|Body_14|Legs_1". Character falls back to this string, and
	/// CharacterParts splits it apart again.
	/// </summary>
	public static string _defaultCharacterSet
	{
		get
		{
			if(string.IsNullOrEmpty(__defaultCharacterSet))
			{
				__defaultCharacterSet = string.Join( "|", new [] {
					_defaultCharacterShoes,
					_defaultCharacterGloves,
					_defaultCharacterHelmet,
					_defaultCharacterBody,
					_defaultCharacterLegs
				});
			}
			
			return __defaultCharacterSet;
		}
	}
	private static string __defaultCharacterSet = string.Empty; 
	
	private static GSApp instance;
	private static string _defaultBike		= "Bike1_Default";
	
	private static string bike = null;
	private static string character = null;
	private static string[] characterParts = new string[0];
	
	/// <summary>
	/// Runs PlayerPrefs2.Check before any static member of this class is first used.
	/// </summary>
	static GSApp(){
		PlayerPrefs2.Check();
	}
	
    public static GSApp Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed component as false, so a new host object
            // is created once the old one is gone. AddComponent runs Awake, which already records
            // the instance.
            if (!instance)
            {
                GameObject go = new GameObject("GSApp");
                instance = go.AddComponent<GSApp>();
            }
            return instance;
        }
    }

	public static int Moneys
	{
		// Every write raises MoneysChanged, including writes from Buy, Earn and the reward flags.
		// The value is set without calling PlayerPrefs.Save.
		set
		{
			PlayerPrefs.SetInt("moneys", value);
			Messenger.Invoke("MoneysChanged");
		}
		
		get
		{
			return Clamper.Money(PlayerPrefs.GetInt("moneys"));
		}
	}

	public static int TotalRaces
	{
		get
		{
			return PlayerPrefs.GetInt("TotalRaces");
		}
		set
		{
			PlayerPrefs.SetInt("TotalRaces", value);
			PlayerPrefs.Save();
		}
	}

	public static int Duels
	{
		get
		{
			return PlayerPrefs.GetInt("Duels");
		}
		set
		{
			PlayerPrefs.SetInt("Duels", value);
		}
	}

	public static int DuelsWon
	{
		get
		{
			return PlayerPrefs.GetInt("DuelsWon");
		}
		set
		{
			PlayerPrefs.SetInt("DuelsWon", value);
		}
	}

	public static int DuelsLost
	{
		get
		{
			return Duels - DuelsWon;
		}
	}

	public static int PlayingTime
	{
		get
		{
			return PlayerPrefs.GetInt("PlayingTime");
		}
	}

	public static void PlayingTimeIncrease(int seconds)
	{
		PlayerPrefs.SetInt("PlayingTime", PlayingTime + seconds);
	}
	
	public static bool HaveEnoughMoney(int price)
	{
		return Moneys >= price;
	}
	
	public static void Buy(int price)
	{
		Moneys -= price;
	}
	
	public static void Earn(int count)
	{
		Moneys += count;
	}
	
	/// <summary>
	/// The base score is distance minus time. Finishing under avgTime adds the square of one plus
	/// five times the margin. Example: distance 500, time 40 and avgTime 42 give 460 + 11² = 581,
	/// which is then passed to Clamper.Scores.
	/// </summary>
	public static int CalculateScores(float distance, float time, float avgTime)
	{
		float raceScores = distance - time;
		float playerScores = avgTime - time;
		if(playerScores > 0)
		{
			float multiplier = 1f + playerScores * 5f;
			raceScores += multiplier * multiplier;
		}
		return Clamper.Scores(Mathf.FloorToInt(raceScores));
	}

	/// <summary>
	/// Example: level 2, distance 500, time 40 with a clear victory gives (460/10 + 30 + 2*2) * 3 =
	/// 240. Without a clear victory it gives 46 * 3 = 138.
	/// </summary>
	public static int CalculateCoins(int levelIndex, float distance, float time, bool clearVictory)
	{
		return Clamper.Money(Mathf.FloorToInt(((distance - time) / 10f + (clearVictory ? 30 + levelIndex * 2 : 0)) * _coinsMultiplier));
	}

	/// <summary>
	/// The level's base prize is multiplied by the bonus's CoinMultiplier, and tripled only when
	/// its position is not yet in capturedBonuses. At level 0 with CoinMultiplier 1, a repeat pays
	/// 12 coins and a new position pays 36.
	/// </summary>
	public static int GetStarPrize(GSBonusPositions capturedBonuses, GSBonus newBonus, int levelIndex)
	{
		float prize = GetInitialStarPrizeAtLevel(levelIndex) * newBonus.CoinMultiplier;
		if(!capturedBonuses.IsSet(newBonus.Position))
		{
			prize *= _coinsMultiplier;
		}
		return Clamper.Money(Mathf.FloorToInt(prize));
	}

	public static int GetInitialStarPrizeAtLevel(int levelIndex)
	{
		return Mathf.FloorToInt(4 * (levelIndex+1) * _coinsMultiplier);
	}
	
    /// <summary>
    /// The first instance keeps itself across scene loads; any later copy destroys its whole
    /// GameObject at once.
    /// </summary>
    void Awake()
    {
        if (instance)
        {            
           DestroyImmediate(gameObject);
        }
        else
        {                        
            instance = this;
            DontDestroyOnLoad(this);
            useGUILayout = false;
        }
    }

	/// <summary>
	/// Loads "Bikes/" plus the text before the first underscore, so "Bike1_Default" loads
	/// "Bikes/Bike1". An empty config or a missing prefab falls back to the default bike.
	/// </summary>
	public static GSBike GetBikeSource(string bikeConfig)
	{
		if(!string.IsNullOrEmpty(bikeConfig))
		{
			GameObject bikepref = (GameObject) Resources.Load( "Bikes/" + bikeConfig.Split('_')[0], typeof(GameObject));
			if(bikepref == null)
			{				
				return GetDefaultBikeSource();
			}
			else
			{
				return bikepref.GetComponent<GSBike>();
			}
		}
		else
		{
			return GetDefaultBikeSource();
		}
	}

	private static GSBike GetDefaultBikeSource()
	{
		GameObject bikepref = (GameObject) Resources.Load( "Bikes/" + _defaultBike.Split('_')[0], typeof(GameObject));
		return bikepref.GetComponent<GSBike>();
	}

	public static GSBike GetBikeSource()
	{
		return GetBikeSource(Bike);
	}

	public static GSBikePaint GetPaintSource()
	{
		return GetPaintSource(Bike);
	}
	
	/// <summary>
	/// A config that contains an underscore names a paint asset directly. A bare bike name gets
	/// "_Default" appended, so "Bike2" loads "BikePaints/Bike2_Default". Returns null when no
	/// GSBikePaint is found under that path.
	/// </summary>
	public static GSBikePaint GetPaintSource(string bikeConfig)
	{
		var paintParts = bikeConfig.Split('_');
		var paintName = paintParts.Length > 1 ? bikeConfig : GSBikePaint.GetDefautlPaintNameForBike(bikeConfig);
		
		var paintsrc = Resources.Load("BikePaints/" + paintName, typeof(GSBikePaint));
		return paintsrc as GSBikePaint;
	}
	
    public void SmoothTimeScale(float targetScale, float duration)
    {
        StartCoroutine(smoothTimeScale(targetScale, duration));
    }

	/// <summary>
	/// Elapsed time is read from realtimeSinceStartup, so the fade runs at real speed even while it
	/// slows the game clock. The final assignment lands exactly on targetScale, and a duration of
	/// zero or less sets it at once.
	/// </summary>
	IEnumerator smoothTimeScale(float targetScale, float duration)
	{			
		float start = Time.timeScale;			
		float elapsed = 0f;
		float startTime = Time.realtimeSinceStartup;
		while(elapsed < duration)
		{
			Time.timeScale = Mathf.Lerp(start, targetScale, elapsed/duration);
	        yield return 0;
	        elapsed = (Time.realtimeSinceStartup - startTime);
	    }
		print("smooth time scale");
		Time.timeScale = targetScale;		
	}
	
	#region UserPreferences
	
	public static int LaunchCount
	{
		get
		{
			return PlayerPrefs.GetInt("launchCount");
		}
		set
		{
			PlayerPrefs.SetInt("launchCount", value);
			PlayerPrefs.Save();
		}
	}
	
	public static int TotalLaunches
	{
		get
		{
			return PlayerPrefs.GetInt("TotalLaunches");
		}
		set
		{
			PlayerPrefs.SetInt("TotalLaunches", value);
			PlayerPrefs.Save();
		}
	}
	
	public static bool HasEverLoggedInFb
	{
		get
		{
			return PlayerPrefs.GetInt("HasEverLoggedInFb") == 1;
		}
		// Coins are granted only when the stored flag changes from unset to set. The HasEver flags
		// below follow the same pattern.
		set
		{
			if(!HasEverLoggedInFb && value)
			{
				Moneys += 200;	
			}
			
			PlayerPrefs.SetInt("HasEverLoggedInFb", value ? 1 : 0);	
			PlayerPrefs.Save();
		}
	}
	
	public static bool HasEverLiked
	{
		get
		{
			return PlayerPrefs.GetInt("HasEverLiked") == 1;
		}
		set
		{
			if(!HasEverLiked && value)
			{
				Moneys += 200;	
			}
			
			PlayerPrefs.SetInt("HasEverLiked", value ? 1 : 0);	
			PlayerPrefs.Save();
		}
	}
	
	public static bool HasEverRated
	{
		get
		{
			return PlayerPrefs.GetInt("HasEverRated") == 1;
		}
		set
		{
			if(!HasEverRated && value)
			{
				Moneys += 200;	
			}
			
			PlayerPrefs.SetInt("HasEverRated", value ? 1 : 0);	
			PlayerPrefs.Save();
		}
	}
	
	public static bool HasEverSubscribedYoutube
	{
		get
		{
			return PlayerPrefs.GetInt("HasEverSubscribedYoutube") == 1;
		}
		set
		{
			if(!HasEverSubscribedYoutube && value)
			{
				Moneys += 200;	
			}
			
			PlayerPrefs.SetInt("HasEverSubscribedYoutube", value ? 1 : 0);	
			PlayerPrefs.Save();
		}
	}
	
	public static bool HasEverInvitedFriend
	{
		get
		{
			return PlayerPrefs.GetInt("HasEverInvitedFriend") == 1;
		}
		set
		{
			if(!HasEverInvitedFriend && value)
			{
				Moneys += 200;	
			}
			
			PlayerPrefs.SetInt("HasEverInvitedFriend", value ? 1 : 0);	
			PlayerPrefs.Save();
		}
	}
	
	public static bool HasDefaultControlChoised
	{
		get
		{
			return PlayerPrefs.GetInt("HasDefaultControlChoised") == 1;
		}
		set
		{			
			PlayerPrefs.SetInt("HasDefaultControlChoised", value ? 1 : 0);			
		}
	}

	public static bool HasEverTutorialShow
	{
		get
		{
			return PlayerPrefs.GetInt("HasEverTutorialShow") == 1;
		}
		set
		{			
			PlayerPrefs.SetInt("HasEverTutorialShow", value ? 1 : 0);			
		}
	}
	
	/// <summary>
	/// True on launches 5, 30, 55 and every 25th launch after that.
	/// </summary>
	public static bool ShouldAddMoreCoinsAppear
	{
		get
		{
			return TotalLaunches == 5 ||  (TotalLaunches > 5 &&  (TotalLaunches - 5) % 25 == 0);
		}
	}
	
	/// <summary>
	/// While FacebookAutoConnect is off, this is true on launches up to 3, then on 6, 9, 12 and so
	/// on.
	/// </summary>
	public static bool ShouldFacebookTipAppear
	{
		get
		{
			return !FacebookAutoConnect && ( TotalLaunches <= 3 || (TotalLaunches > 3 &&  (TotalLaunches - 3) % 3 == 0));
		}
	}

	
	public static bool ShouldShowSkipTip
	{
		get
		{
			return TotalRaces < 3;
		}		
	}
	
	public static bool ShouldShowTeaser
	{
		get
		{
			return false;
		}
	}
	
	public static bool GameClicked(LinkInfo linkInfo)
	{
		return PlayerPrefs.HasKey(string.Format("clicked-{0}", linkInfo.marketId));
	}
	
	public static void ClickGame(LinkInfo linkInfo)
	{
		PlayerPrefs.SetInt(string.Format("clicked-{0}", linkInfo.marketId), 1);
	}
	
	public static int FacebookInviteCount
	{
		get
		{
			return PlayerPrefs.GetInt("FacebookInviteCount");
		}
		set
		{
			PlayerPrefs.SetInt("FacebookInviteCount", value);
			PlayerPrefs.Save();	
		}	
	}

	public static bool FacebookAutoConnect
	{
		get
		{
			return PlayerPrefs.GetInt("FacebookAutoConnect") != 0;
		}
		// Turning auto-connect on also sets HasEverLoggedInFb, which may pay that flag's one-time
		// reward. Turning it off leaves that flag unchanged.
		set
		{
			HasEverLoggedInFb = HasEverLoggedInFb || value;

			PlayerPrefs.SetInt("FacebookAutoConnect", value ? 1 : 0);	
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Read from PlayerPrefs once and cached in a static field; an empty stored value becomes
	/// "Bike1_Default". The setter updates the cache, saves, and then broadcasts BikeChanged with
	/// the new config.
	/// </summary>
	public static string Bike
	{
		get
		{
			if(bike == null)
			{
				bike = PlayerPrefs.GetString("Bike");
				if(string.IsNullOrEmpty(bike))
				{
					bike = "Bike1_Default";
				}
			}
			return bike;
		}
		set
		{
			print("Save bike " + value);
			bike = value;
			PlayerPrefs.SetString("Bike", value);
			PlayerPrefs.Save();	
			Messenger<string>.Invoke("BikeChanged", bike);
		}
	}
	
	public static string Character
	{
		get
		{
			if(character == null)
			{
				character = PlayerPrefs.GetString("Character");
				if(string.IsNullOrEmpty(character))
				{
					character = _defaultCharacterSet;
				}
			}
			return character;
		}
		// Updates the cache and re-splits CharacterParts, so the parts always match the stored
		// string.
		set
		{
			print("Save character " + value);
			character = value;
			PlayerPrefs.SetString("Character", value);
			UpdateCharacterParts();
			PlayerPrefs.Save();	
		}
	}

	public static string[] CharacterParts
	{
		get
		{
			// Split on first read; the default set yields five parts.
			if(characterParts.Length <= 0)
			{
				UpdateCharacterParts();
			}
			return characterParts;
		}
	}

	static void UpdateCharacterParts()
	{
		characterParts = Character.Split('|');
	}
	
	#endregion
}
