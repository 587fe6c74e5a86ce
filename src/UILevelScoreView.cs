/*
 * Displays one leaderboard row and, on Fight, sends its score to the parent scores screen.
 */
using System;
using UnityEngine;

public class UILevelScoreView : MonoBehaviour
{
#region Fields and Properties

    public ScoreInfo info;
    public UILabel position;
    public UITexture avatar;
    public UILabel userName;
    public UILabel time;
    public UIButton fight;
    public UILabel defeats;
    public UILabel wins;

#endregion

#region Public methods

    public void UpdateItem()
    {
        // The stored position is zero-based and is shown one-based with a trailing dot.
        position.text = string.Format("{0}.", info.position + 1);

        TimeSpan ts = TimeSpan.FromSeconds(info.time);
        // Seconds are shown as m:ss.cc; for example, 83.456 gives 1:23.45. Only the TimeSpan
        // Minutes component (0–59) is used, so whole hours are not shown.
        time.text = string.Format("{0:0}:{1:00}.{2:00}", ts.Minutes, ts.Seconds, ts.Milliseconds > 0 ? ts.Milliseconds / 10 : 0);
        wins.text = Const.ConvertIfTooLarge(info.victories);
        defeats.text = Const.ConvertIfTooLarge(info.defeats);
        userName.text = info.userName;
        if (avatar != null)
        {
            Facebook.GetAvatar(info.userId, avatar);
        }
    }
#endregion

#region Button actions

    private void Fight()
    {
        UILevelScores scores = ComponentUtils.GetParentComponent<UILevelScores>(this);
        scores.Fight(info);
    }
#endregion

}
