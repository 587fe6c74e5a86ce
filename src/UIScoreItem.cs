/*
 * A single leaderboard row filled from a UserInfo; it can also open the user's Facebook profile
 * page.
 */
using System.Globalization;
using UnityEngine;

public class UIScoreItem : MonoBehaviour
{
	public UserInfo info;
	public UITexture avatar;
	public UILabel userName;
	public UILabel score;
	public UILabel position;
	public UILabel wins;
	public UILabel defeats;

	public void UpdateItem()
	{
		// position is zero-based, so 0 shows as "1.".
		position.text = string.Format("{0}.", info.position + 1);
		userName.text = info.userName;
		score.text = string.Format("{0:#,##0}", info.points);
		wins.text = Const.ConvertIfTooLarge(info.victories);
		defeats.text = Const.ConvertIfTooLarge(info.defeats);
		Facebook.GetAvatar(info.facebookId, avatar);
	}
	
	public void OpenFBPage()
	{
		double lid = -1;
		Debug.Log(info.facebookId);
		// Opens nothing when facebookId is null or not a number, as with the offline row UIScores
		// builds.
		if(double.TryParse(info.facebookId, NumberStyles.Any, 
		                   NumberFormatInfo.InvariantInfo, out lid))
		{
			Application.OpenURL("http://www.facebook.com/profile.php?id=" + lid);
		}
	}
}
