/*
 * PackageInfo groups levels with a purchase item and stores the package's progress in PlayerPrefs
 * under its packageID. ProductInfo is a settings asset loaded from Resources on the first access
 * to Instance, which also gives every LevelInfo its package reference. It searches packages and
 * levels and adds up scores across them.
 */
using System;
using UnityEngine;

[Serializable]
public class PackageInfo {
    public string packageID;
    public string title;
    public string spriteName;
    public Color packageColor;
    public LevelInfo[] levels;
    public int freeLevelsCount;
    public GSInappItem unlock;

    public void Initialize() {
        foreach(LevelInfo level in levels) level.package = this;
    }

    public bool IsBought {
	    // A package with no unlock item always counts as bought, as does any package once the
	    // all-packs item is bought.
	    get { return unlock == null || unlock.IsBought || ProductInfo.Instance.unlockAllPacks.IsBought; }
	}

    public int PassedLevel {
	    get { return PlayerPrefs.GetInt(packageID + "PassedLevel"); }
		set { PlayerPrefs.SetInt(packageID + "PassedLevel", value); }
    }

    public bool IsBoughtLevel(int index) {
	    return IsBought || index < freeLevelsCount;
	}
	
	public bool CanPlayLevel(int index) {
		bool isUnlock = true;
		// && binds tighter than ||: the free levels are always playable, and the others need an
		// index inside the array plus either PassedLevel at least the index or the level's own
		// unlock flag. After index 1 is passed, PassedLevel is 2, so index 2 opens.
		return index < freeLevelsCount || index >= 0 && levels.Length > index && (PassedLevel >= index || levels[index].Unlocked == isUnlock);
	}
	
	public int GetUnlockPrice(LevelInfo level) {
        if(level.Unlocked) return 0;
        // Costs 500 per level beyond PassedLevel: index 5 with PassedLevel 2 costs 1500, and any
        // index at or below PassedLevel costs 0.
        return Mathf.Max(0, level.index - PassedLevel) * 500;
    }
	
	public void Clear() {
	    foreach(LevelInfo level in levels) level.Clear();
	    // The reset is not saved here; ProductInfo.Clear saves after clearing every package.
	    PassedLevel = 0;
	}
	
	public int CalculateScores() {
	    int scores = 0;
	    foreach(LevelInfo level in levels) scores += level.BestPoints;
	    return scores;
	}
	
	public int GetHighestScore() {
	    int scores = 0;
	    foreach(LevelInfo level in levels) scores = Mathf.Max(scores, level.BestPoints);
	    return scores;
	}
}

[Serializable]
public class ProductInfo : ScriptableObject {
	private static ProductInfo instance;

    public const string baseUrl = "http://game-server.example";

    public const string facebookID = "FACEBOOK_APP_ID";
    public const string facebookSecret = "FACEBOOK_APP_SECRET";
    public const string facebookNamespace = "trialxtreme_iii";
    public const string facebookPageUrl = "http://m.facebook.com/example-studio?v=feed";
    
    public const string productInfoPath = "ProductInfo";

    public string productName;
	public string bundleID;
	public UnityEngine.Object[] defines;
	public PackageInfo[] packages;
	public string mainScene;
	public LinkInfo[] links;
	public GSInappItem[] inappItems;
    public string supportUrl;
    public string appstoreID;
    public AdMobIdsContainer adMobIds;
	public GSInappItem unlockAllPacks;

    /// <summary>
    /// The first access loads the asset at the Resources path "ProductInfo", sets the package links
    /// of every level and keeps the asset across scene loads; later accesses return the cached
    /// instance.
    /// </summary>
    public static ProductInfo Instance { get {
        if(instance == null) {
            instance = (ProductInfo) Resources.Load(productInfoPath, typeof(ProductInfo));
            instance.initialize();
            DontDestroyOnLoad(instance);
        }

        return instance;
    }}
    
    private void initialize() {
        foreach(PackageInfo package in packages) package.Initialize();
    }
    
    public PackageInfo GetPackage(string packageID) {
		// The match ignores case and surrounding spaces on both sides; an unknown id throws a
		// UnityException instead of returning null.
		packageID = packageID.ToLower().Trim();
		foreach(PackageInfo package in packages) if(package.packageID.ToLower().Trim() == packageID) return package;
	    throw new UnityException("Package with ID = " + packageID + " not found");
	}

    /// <summary>
    /// Scene names are compared exactly, and the first match across all packages wins; null means
    /// no level uses that scene.
    /// </summary>
    public LevelInfo GetLevel(string sceneName) {
        foreach(PackageInfo package in packages)
            foreach(LevelInfo level in package.levels) 
                if(level.scene == sceneName)
                    return level;
        return null;
    }
    
    public void Clear() {
    	foreach(PackageInfo package in packages) package.Clear();
    	PlayerPrefs.Save();
    }
	
	public int CalculateScores() {
	    int scores = 0;
	    foreach(PackageInfo package in packages) scores += package.CalculateScores();
	    return scores;
	}
	
	public int GetHighestScore() {
	    int scores = 0;
	    foreach(PackageInfo package in packages) scores = Mathf.Max(scores, package.GetHighestScore());
	    return scores;
	}
	
	public int LevelCounts {
		get {
			int c = 0;
			foreach(PackageInfo p in packages) c += p.levels.Length;
			return c;
		}
	}

    /// <summary>
    /// Passes bundleID in the marketId position.
    /// </summary>
    public string GetFullVersionUrl() {
	    return GetFullVersionUrl(bundleID, appstoreID);
	}
    
    /// <summary>
    /// Ads are off as soon as any package counts as bought, which includes a package with no unlock
    /// item, or when the all-packs item is bought.
    /// </summary>
    public bool IsShowAd {
        get {
            foreach(PackageInfo package in packages) if(package.IsBought) return false;
            return !unlockAllPacks.IsBought;
        }
    }

    /// <summary>
    /// Only marketId is placed into the market details link.
    /// </summary>
    public static string GetFullVersionUrl(string marketId, string appstoreID) {
        return string.Format("market://details?id={0}", marketId);
    }
}
