/*
 * Leaderboard panel that loads world or Facebook friend scores into a grid and shows the player's
 * rank. When loading fails, it falls back to a single offline row with the local score. Each load
 * clears the grid and sets isLoading, which blocks another load until OnLoadScoresComplete or
 * OnLoadingError clears it. needInternetWarning is false only during the load Activate starts, so
 * that load shows its error row directly. Later loads show the internet warning first, then the
 * offline row once it is closed.
 */
using UnityEngine;

public class UIScores : MonoBehaviour
{
	/// <summary>
	/// The leading # is literal text, so position 1234 gives "#1,234".
	/// </summary>
	private const string _playerRankFormat = "#{0:#,##0}";
	public UILabel Header;
	public UIScoreItem scoreItemSource;
	public UIGrid grid;
	public GameObject back;
	public UIStatistics statistics;
	public UILabel ProgressLabel;
	public UILabel playerRankLabel;
	public UIButtonMessage inviteSource;
	
	private bool needInternetWarning = false;
	private bool isLoading = false;
	/// <summary>
	/// True while friend scores are loading or shown; it decides whether the invite row is added.
	/// </summary>
	private bool friendScoreLoaded = false;

	protected void Activate()
	{
		playerRankLabel.text = string.Empty;
		needInternetWarning = false;
		LoadWorldScores();
		needInternetWarning = true;
	}

	private void LoadWorldScores()
	{
		// While a load is running this returns at once, leaving the grid and header as that load
		// set them.
		if(isLoading)
			return;
		
		isLoading = true;
		friendScoreLoaded = false;
		ComponentUtils.Clear(grid.transform);
		UpdateProgressLabel(Localizator.Get(LocalizatorStrings.LoadingScores));
		Header.text = Localizator.Get(LocalizatorStrings.WorldScores);

		if(needInternetWarning)
		{
			Server.GetUsers(null, OnLoadScoresComplete, delegate () {
				UI.instance.ShowInternetWarning(delegate () {
					OnLoadingError();
				});
			});
		}
		else
		{
			Server.GetUsers(null, OnLoadScoresComplete, delegate ()
			                {
				OnLoadingError();
			});
		}
	}

	private void LoadFriendsScores()
	{
		if(isLoading)
			return;

		if(Facebook.IsSessionValid())
		{

			isLoading = true;
			friendScoreLoaded = true;
			ComponentUtils.Clear(grid.transform);
			UpdateProgressLabel(Localizator.Get(LocalizatorStrings.LoadingScores));
			Header.text = Localizator.Get(LocalizatorStrings.FriendScores);
			
			if(needInternetWarning)
			{
				Facebook.GetUsers(OnLoadScoresComplete, delegate () {
					UI.instance.ShowInternetWarning(delegate () {
						OnLoadingError();
					});
				});
			}
			else
			{
				Facebook.GetUsers(OnLoadScoresComplete, delegate ()
				                  {
					OnLoadingError();
				});
			}
		}
		else
		{
			// Without a valid session this only starts a login; no load begins and isLoading stays
			// unchanged.
			GSFacebook.Instance.Login();
		}
	}

	private void OnLoadScoresComplete(UserInfo[] scores, int position)
	{
		if(position >= 0)
		{
			playerRankLabel.text = string.Format("{0} {1}", Localizator.Get(LocalizatorStrings.YouAre), string.Format(_playerRankFormat, position));
		}
		else
		{
			playerRankLabel.text = string.Empty;
		}
		UpdateProgressLabel(string.Empty);
		// With fewer than two friend entries, for example only the player, an invite row that
		// messages this panel is added before the scores.
		if(friendScoreLoaded && scores.Length < 2)
		{
			var invite = ComponentUtils.Clone(inviteSource);
			invite.transform.parent = grid.transform;
			invite.transform.localPosition = Vector3.zero;
			invite.transform.localRotation = Quaternion.identity;
			invite.transform.localScale = Vector3.one;
			invite.target = this.gameObject;
		}
		AddScoresToGrid(scores);
		isLoading = false;
	}

	private void AddScoresToGrid(UserInfo[] scores)
	{
		int index = 0;
		foreach(var score in scores)
		{
			UIScoreItem scoresItem = ComponentUtils.Clone(scoreItemSource);
			// Zero-padded so name order follows list order; index 7 becomes 007Item.
			scoresItem.name = string.Format("{0:000}Item", index++);
			scoresItem.info = score;
			scoresItem.transform.parent = grid.transform;
			scoresItem.transform.localPosition = Vector3.zero;
			scoresItem.transform.localScale = Vector3.one;
			scoresItem.transform.localRotation = Quaternion.identity;
			scoresItem.UpdateItem();
		}	
		grid.repositionNow = true;
	}

	public void Back()
	{
		UI.instance.ShowPanel(back);
	}

	public void Statistics()
	{
		UI.instance.ShowPanel(statistics);
	}

	public void Invite()
	{
		GSFacebook.Instance.Invite();
	}

	private void UpdateProgressLabel(string text)
	{
		ProgressLabel.text = text;
	}

	private void OnLoadingError()
	{
		UpdateProgressLabel(string.Empty);

		var me = new UserInfo();
		me.facebookId = null;
		me.userName = Localizator.Get(LocalizatorStrings.YourScore);
		me.position = 0;
		me.points = ProductInfo.Instance.CalculateScores();
		me.victories = 0;
		me.defeats = 0;
		me.rate = 0;
		AddScoresToGrid(new UserInfo[] {me});
		playerRankLabel.text = string.Format("{0} {1}", Localizator.Get(LocalizatorStrings.YouAre), Localizator.Get(LocalizatorStrings.Offline).ToLower());
		isLoading = false;
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) Back();
	}
}
