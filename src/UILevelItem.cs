/*
 * Fills one level tile from its LevelInfo: a one-based number, best time and points (or a dash
 * when there are none), three star sprites from the bonus flags, the package colour, and a cup for
 * a clear victory. Clicking the tile passes the level to the enclosing levels list.
 */
using UnityEngine;

public class UILevelItem : MonoBehaviour
{
    #region Fields and Properties

    public LevelInfo info;
    public UILabel title;
    public UILabel time;
    public UILabel points;
    public UISlicedSprite locking;
    public UISlicedSprite background;
    public GameObject passed;
    public UISlicedSprite[] stars;
    public UISlicedSprite cup;

    #endregion

    #region Public methods

    public void UpdateItem()
    {
        title.text = (info.index + 1).ToString();
        // A best of 0 means no record; for example, a best time of 1234.5 shows as 1,234.50.
        time.text = (info.BestTime > 0) ? info.BestTime.ToString("#,##0.00") : "-";
        points.text = info.BestPoints > 0 ? info.BestPoints.ToString("#,##0") : "-";

        stars[0].spriteName = info.Stars.IsSet(GSBonusPositions.First) ? "star_yes" : "star_no";
        stars[1].spriteName = info.Stars.IsSet(GSBonusPositions.Second) ? "star_yes" : "star_no";
        stars[2].spriteName = info.Stars.IsSet(GSBonusPositions.Third) ? "star_yes" : "star_no";
        background.color = info.package.packageColor;
        if (info.IsClearVictory) cup.spriteName = "cup_on";
        else cup.spriteName = "cup_no";
        // The lock and the passed marker are exact opposites: the lock shows unless the level is
        // both bought and playable.
        locking.gameObject.SetActive(!info.IsBought || !info.CanPlay);
        passed.SetActive(info.CanPlay && info.IsBought);
    }
    #endregion

    #region Button actions

    protected void OnClick()
    {
        UILevels levels = ComponentUtils.GetParentComponent<UILevels>(this);
        levels.ItemClick(info);
    }

    #endregion
}
