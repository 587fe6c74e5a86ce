/*
 * Holds one level's settings and reads and writes its progress in PlayerPrefs, using keys made of
 * the scene name plus a suffix. It also keeps a shadow text file named after the scene in
 * persistentDataPath. Report records the result of a run, Clear erases the stored results, and the
 * package reference that Title, IsBought, CanPlay, GetUnlockPrice and Unlock use comes from
 * PackageInfo.Initialize.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;

[Serializable]
public class LevelInfo {
    /// <summary>
    /// Set through package by PackageInfo.Initialize; members that use package fail until that has
    /// run.
    /// </summary>
    private PackageInfo _package;
    
    public string scene;
    public int index;
    public int Price = -1;
    /// <summary>
    /// Kept only in memory: it holds the coins from the latest Report and is 0 before any report.
    /// </summary>
    int coins = 0;
    public float avgTime;
    public GSUnlock UnlockCondition;
    
    ScoreInfo opponentScore;
	
	public PackageInfo package {
		get { return _package; }
		set { _package = value; }
	}
	
	/// <summary>
	/// Levels are shown counting from 1, so index 0 gives the package title followed by "#1".
	/// </summary>
	public string Title { get { return _package.title + "#" + (index + 1); } }
	
	/// <summary>
	/// PlayerPrefs returns 0 for a missing key, so a BestTime of 0 means no best time has been
	/// recorded yet.
	/// </summary>
	public float LastTime { get { return PlayerPrefs.GetFloat(scene + "LastTime"); } }
	public float BestTime { get { return PlayerPrefs.GetFloat(scene + "BestTime"); } }
	public bool Passed { get { return PlayerPrefs.GetInt(scene + "Passed") == 1; } }
	
	public bool Unlocked {
		get { return PlayerPrefs.GetInt(scene + "Unlocked") == 1; }
		set {
			PlayerPrefs.SetInt(scene + "Unlocked", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	public static void Unlock(LevelInfo levelInfo) {
		// Marks this level and every earlier level in its package as unlocked, and saves on each
		// write.
		for(int i = 0; i <= levelInfo.index; i++) levelInfo.package.levels[i].Unlocked = true;
	}
	
	public string Bike {
		get {
			// Falls back to "Bike1" when nothing is stored and also when an empty string was
			// stored.
			string c = PlayerPrefs.GetString(scene + "Bike", "Bike1");
			if(string.IsNullOrEmpty(c)) c = "Bike1";
			return c;
		}
	}
	
	public int GetUnlockPrice() {
		return package.GetUnlockPrice(this);
	}
	
	public int LastPoints { get { return PlayerPrefs.GetInt(scene + "LastPoints"); } }
	public int BestPoints { get { return PlayerPrefs.GetInt(scene + "BestPoints"); } }
	/// <summary>
	/// The stored int is cast back to the flags enum; a level never reported gives 0.
	/// </summary>
	public GSBonusPositions Stars { get { return (GSBonusPositions) PlayerPrefs.GetInt(scene + "Stars"); } }
    public GSBonusPositions LastStars { get { return (GSBonusPositions)PlayerPrefs.GetInt(scene + "LastStars"); } }
    public bool LastClearVictory { get { return PlayerPrefs.GetInt(scene + "LastClearVictory") == 1; } }
    public int Coins { get { return coins; } }
    public bool IsClearVictory { get { return PlayerPrefs.GetInt(scene + "IsClearVictory") == 1; } }

    /// <summary>
    /// Returns the file read as ASCII, or an empty string when no shadow has been written for this
    /// scene.
    /// </summary>
    public string Shadow {
        get {
	        String fullPath = Path.Combine(Application.persistentDataPath, scene + "Shadow.txt");
	        if(File.Exists(fullPath)) {
	            Debug.Log(fullPath + " exists");
	            return File.ReadAllText(fullPath, Encoding.ASCII);
	        }else {
	            Debug.Log(fullPath + " not exists");
	            return string.Empty;
	        }
        }
    }
    
    public bool HasShadow {
        get {
	        String fullPath = Path.Combine(Application.persistentDataPath, scene + "Shadow.txt");
	        return File.Exists(fullPath);
        }
    }
    
    public bool IsBought {
        get { return package.IsBoughtLevel(index); }
    }

    public bool CanPlay { get { return package.CanPlayLevel(index); }}

    public string Url {
        get { return Path.Combine(ProductInfo.baseUrl, scene) + ".html"; }
    }
    
    public ScoreInfo OpponentScore {
        get { return opponentScore; }
        set { opponentScore = value; }
    }
    
    /// <summary>
    /// Falls back to GSApp.Character when no character was recorded for this level.
    /// </summary>
    public string Character { get { return PlayerPrefs.GetString(scene + "Character", GSApp.Character); } }

	/// <summary>
	/// Deletes the result keys and the shadow file; the Unlocked and Bike keys are kept, and
	/// nothing is saved here.
	/// </summary>
	public void Clear(){
		PlayerPrefs.DeleteKey(scene + "LastTime");
		PlayerPrefs.DeleteKey(scene + "BestTime");
		PlayerPrefs.DeleteKey(scene + "Passed");
		PlayerPrefs.DeleteKey(scene + "LastPoints");
		PlayerPrefs.DeleteKey(scene + "BestPoints");
		PlayerPrefs.DeleteKey(scene + "BonusCount");
		PlayerPrefs.DeleteKey(scene + "Stars");
		PlayerPrefs.DeleteKey(scene + "LastStars");
        PlayerPrefs.DeleteKey(scene + "LastClearVictory");
		PlayerPrefs.DeleteKey(scene + "IsClearVictory");
        PlayerPrefs.DeleteKey(scene + "Character");

	    String fullPath = Path.Combine(Application.persistentDataPath, scene + "Shadow.txt");
	    if(File.Exists(fullPath)) File.Delete(fullPath);
	}
    
    /// <summary>
    /// Stores one run and returns its score. Stars replace the best only when they set more flags;
    /// the best time is replaced when lower or still 0 and passes through Clamper.RaceTime, while
    /// LastTime keeps the raw value. IsClearVictory stays 1 once set. A duel counts as won when the
    /// opponent's time is greater.
    /// </summary>
    public int Report(float distance, float time, GSBonusPositions stars, int coins, bool clearVictory, string shadow, string character, string bike) {
        int scores = GSApp.CalculateScores(distance, time, avgTime);
        GSApp.Moneys += coins;
        this.coins = coins;

        PlayerPrefs.SetInt(scene + "LastStars", (int) stars);
        
        if(stars.GetFlagsCount() > Stars.GetFlagsCount())
			PlayerPrefs.SetInt(scene + "Stars", (int) stars);
		
		PlayerPrefs.SetFloat(scene + "LastTime", time);
		if(time < BestTime || BestTime == 0) PlayerPrefs.SetFloat(scene + "BestTime", Clamper.RaceTime(time));
		
		PlayerPrefs.SetInt(scene + "Passed", 1);
		if(scores > BestPoints) PlayerPrefs.SetInt(scene + "BestPoints", scores);
		PlayerPrefs.SetInt(scene + "LastPoints", scores);

        PlayerPrefs.SetInt(scene + "IsClearVictory", clearVictory || IsClearVictory ? 1 : 0);
        PlayerPrefs.SetInt(scene + "LastClearVictory", clearVictory ? 1 : 0);
        PlayerPrefs.SetString(scene + "Character", character);
        PlayerPrefs.SetString(scene + "Bike", bike);

        // Convert.ToInt32 rounds to the nearest whole number, so 12.6 seconds adds 13.
        GSApp.PlayingTimeIncrease(Convert.ToInt32(time));
        if(opponentScore != null && opponentScore.time > time) GSApp.DuelsWon++;

        string fullPath = Path.Combine(Application.persistentDataPath, scene + "Shadow.txt");
        
        // Overwrites any earlier shadow for this scene.
        File.WriteAllText(fullPath, shadow, Encoding.ASCII);

        package.PassedLevel = Mathf.Max(package.PassedLevel, index + 1);
        
        // This single Save also persists the package's PassedLevel, raised to index + 1, so
        // passing index 2 after index 0 leaves it at 3.
        PlayerPrefs.Save();
        return scores;
    }
}
