/*
 * Runs the leaderboard screen for one level. It requests world or Facebook friends' scores, fills
 * the grid with one row per score, and adds invite, random-opponent and own-shadow buttons at
 * fixed slots. The isLoading flag allows one request at a time: it is set before a request and
 * cleared on both the success and the error path. Fight, Random, Skip and Alone each set or clear
 * the level's opponent score, then load the level. The clip panel's position and range are
 * captured in Awake and restored on activation and on each successful load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILevelScores : MonoBehaviour
{
    #region Fields and Properties
    /// <summary>
    /// The rank gets a hash and thousands separators; for example, 12345 shows as #12,345.
    /// </summary>
    private const string _playerRankFormat = "#{0:#,##0}";
    public LevelInfo level;
    public UILevelScoreView viewSource;
    public UIButtonMessage meSource;
    public UIButtonMessage randomSource;
    public UIButtonMessage inviteSource;
    public UIGrid grid;
    public UIPanel clip;
    public Transform temp;
    public UILabel progressLabel;
    public UILabel playerRankLabel;
	public GameObject back;

	private Vector3 clipPos;
	private Vector4 clipRange;

    /// <summary>
    /// When false, a failed request clears the screen directly; when true, it first shows the
    /// internet warning and clears the screen from that warning's callback.
    /// </summary>
    private bool needInternetWarning;
    #endregion

    private bool isLoading;

    #region Protected methods

    protected void Awake()
	{
		clipPos = clip.transform.position;
		clipRange = clip.clipRange;
	}

    protected void Activate()
	{
		clip.transform.position = clipPos;
		clip.clipRange = clipRange;

		grid.gameObject.SetActive(true);

		initialize();
    }

	private void insertAt(List<GameObject> list, UIButtonMessage buttonSource, int pos)
	{
		// Empty placeholder objects pad the list so the button really lands at index pos. For
		// example, with one score row and pos 3, two placeholders are added before the button is
		// inserted.
		while (list.Count < pos)
		{
			GameObject go = new GameObject();
			go.transform.parent = grid.transform;
			list.Add(go);
		}

		UIButtonMessage button = buttonSource.Clone();
		button.transform.parent = grid.transform;
		button.transform.localPosition = Vector3.zero;
		button.transform.localRotation = Quaternion.identity;
		button.transform.localScale = Vector3.one;
		// The button's messages are directed at this screen, so its handlers here receive the
		// clicks.
		button.target = gameObject;
		list.Insert(pos, button.gameObject);
	}

	private void finalize(List<GameObject> list)
	{
		// Each insertion raises the count used by the next check. For example, with an empty list
		// online and a valid session, invite goes in at 0, so the random button then goes in at 3
		// behind two placeholders. The own-shadow button is then added at 4 if the level is
		// passed.
		if ( list.Count < 4 && Facebook.IsSessionValid() && Application.internetReachability != NetworkReachability.NotReachable)
		{
			insertAt(list, inviteSource, 0);
		}
		if ( Application.internetReachability != NetworkReachability.NotReachable && list.Count > 0 )
		{
			insertAt(list, randomSource,3);
		}
		if (level.Passed)
		{
			insertAt(list, meSource, 4);
		}

		int idx = 0;
		foreach (GameObject go in list)
		{
			// Names become three-digit zero-padded indexes, such as 007, in list order.
			go.name = string.Format("{0,3:000}", idx++);
		}
		grid.Reposition();
	}

	private void initialize()
    {
        // Only this first load runs with the warning disabled; the flag is set back to true for
        // later loads.
        needInternetWarning = false;
        LoadWorldScores();
        needInternetWarning = true;
    }

    private void PrepareGrid()
    {
        playerRankLabel.text = string.Empty;
        progressLabel.text = Localizator.Get(LocalizatorStrings.LoadingScores);
        grid.transform.Clear();
    }

    private void LoadWorldScores()
    {
        // While a request is in flight, this call does nothing.
        if (!isLoading)
        {
            isLoading = true;
            PrepareGrid();
            if (needInternetWarning)
            {
                Server.GetScores(level.scene, null, OnLoadScoresComplete,
                    () =>
                    {
                        UI.instance.ShowInternetWarning(() =>
                        {
                            ClearProgressLabelOnRequestError();
                        });
                    });
            }
            else
            {
                Server.GetScores(level.scene, null, OnLoadScoresComplete, () => 
                {
                    ClearProgressLabelOnRequestError();
                });
            }
        }
    }

    private void LoadFriendsScores()
    {
        if (!isLoading)
        {
            if (Facebook.IsSessionValid())
            {
                isLoading = true;
                PrepareGrid();
                if (needInternetWarning)
                {
                    Facebook.GetScores(level.scene, OnLoadScoresComplete, 
                        () =>
                        {
                            UI.instance.ShowInternetWarning(() =>
                            {
                                ClearProgressLabelOnRequestError();
                            });
                        });
                }
                else
                {
                    Facebook.GetScores(level.scene, OnLoadScoresComplete,
                        () =>
                        {
                            ClearProgressLabelOnRequestError();
                        });
                }
            }
            else
            {      
                // Without a Facebook session the player is sent to log in; isLoading stays false
                // and no scores are requested.
                GSFacebook.Instance.Login();
            }
        }
    }


    private void OnLoadScoresComplete(LevelScoreContainer levelScoreContainer)
    {
        // Old rows are cleared and the scroll view is reset before the new rows are built.
        grid.transform.Clear();
		clip.transform.position = clipPos;
		clip.clipRange = clipRange;

		List<GameObject> list = new List<GameObject>();
		foreach (ScoreInfo score in levelScoreContainer.Scores)
		{
			UILevelScoreView scoreView = viewSource.Clone();
			scoreView.info = score;
			scoreView.transform.parent = grid.transform;
			scoreView.transform.localPosition = Vector3.zero;
			scoreView.transform.localScale = Vector3.one;
			scoreView.transform.localRotation = Quaternion.identity;
			scoreView.UpdateItem();
			list.Add(scoreView.gameObject);
		}

		finalize(list);

        progressLabel.text = string.Empty;
        UpdatePlayerRank(levelScoreContainer);
        // The flag is cleared only after the grid is built, which allows the next load to start.
        isLoading = false;
        return;
    }


	#endregion

	#region Button actions

	public void Random()
    {
        print("Random fight");
        grid.gameObject.SetActive(false);
		progressLabel.text = Localizator.Get(LocalizatorStrings.LoadingShadow);
        progressLabel.gameObject.SetActive(true);
        // The grid stays hidden while the shadow loads, and the level loads only from the success
        // callback.
        Server.LoadRandomShadow(level, (score) =>
        {
            level.OpponentScore = score;
            progressLabel.text = Localizator.Get(LocalizatorStrings.LoadingLevel);
            UI.instance.LoadLevel(level);
        });
    }

	
	public void Alone()
	{
		level.OpponentScore = null;
        UI.instance.LoadLevel(level);
    }

    public void Skip()
    {
        // The score is built from the player's own best run with a null userId, so the opponent is
        // the player's own recorded shadow.
        ScoreInfo si = new ScoreInfo();
        si.userId = null; 
        si.userName = Localizator.Get(LocalizatorStrings.You);
        si.points = level.BestPoints;
        si.time = level.BestTime;
        si.shadow = level.Shadow;
        si.bike = level.Bike;
        si.character = level.Character;
        level.OpponentScore = si;
        UI.instance.LoadLevel(level);
	}

    public void Fight(ScoreInfo score)
    {
        print("Fight vs " + score.userName);
        grid.gameObject.SetActive(false);
        progressLabel.text = Localizator.Get(LocalizatorStrings.LoadingShadow);
        progressLabel.gameObject.SetActive(true);
        Server.LoadShadow(score, () =>
        {
            level.OpponentScore = score;
            progressLabel.text = Localizator.Get(LocalizatorStrings.LoadingLevel);
            UI.instance.LoadLevel(level);
        });
    }

    public void Invite()
    {
        GSFacebook.Instance.Invite();
    }

    public void Back()
	{
		UI.instance.BackFromLevelScores();
	}

    #endregion

    private void UpdatePlayerRank(LevelScoreContainer levelScoreContainer)
    {
        int rank = levelScoreContainer.Position;
        // Position -1 means there is no rank, and the label is left empty.
        if (rank == -1)
        {
            playerRankLabel.text = string.Empty;
        }
        else
        {
            playerRankLabel.text = string.Format("{0} {1}", 
                Localizator.Get(LocalizatorStrings.YouAre), 
                (string.Format(_playerRankFormat, rank)));
        }
    }

    private void UpdatePlayerRank(string rankString)
    {
        playerRankLabel.text = string.Format("{0} {1}", Localizator.Get(LocalizatorStrings.YouAre), rankString);
    }

    private void ClearProgressLabelOnRequestError()
    {
        // Error path: rows are cleared, the player is shown as offline, whichever buttons finalize
        // allows are still added, and isLoading is released. A level that is not yet passed goes
        // straight into a solo ride through Alone.
        grid.transform.Clear();
        progressLabel.text = string.Empty;
        UpdatePlayerRank(Localizator.Get(LocalizatorStrings.Offline).ToLower());
        finalize(new List<GameObject>());
        grid.repositionNow = true;
        isLoading = false;
        if (!level.Passed)
        {
            Alone();
        }
    }
}
