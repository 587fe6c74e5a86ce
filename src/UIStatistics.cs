/*
 * Fills the statistics labels from ProductInfo and the GSApp counters each time the panel
 * activates.
 */
using UnityEngine;

public class UIStatistics : MonoBehaviour {
	public UILabel TotalScores;
	public UILabel HighestScores;
	public UILabel TotalRace;
	public UILabel Duels;
	public UILabel DuelsWon;
	public UILabel DuelsLost;
	public UILabel TimePlayed;
	public GameObject back;
	
	private void Activate()
	{
		TotalScores.text = ProductInfo.Instance.CalculateScores().ToString();
		HighestScores.text = ProductInfo.Instance.GetHighestScore().ToString();
		TotalRace.text = GSApp.TotalRaces.ToString();
		Duels.text = GSApp.Duels.ToString();
		DuelsWon.text = GSApp.DuelsWon.ToString();
		DuelsLost.text = GSApp.DuelsLost.ToString();
		System.TimeSpan ts = System.TimeSpan.FromSeconds(GSApp.PlayingTime);
		// Hours is the hour part within a day (0 to 23), so 3725 seconds shows as 01:02:05.
		TimePlayed.text = string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
	}
}
