using System;
using UnityEngine;

/// <summary>
/// Unlock condition of a level or an item: its conditions joined by AND or OR, or bought off.
/// With no conditions it is not initialized and counts as unlocked.
/// </summary>
[Serializable]
public class GSUnlock
{
    /// <summary>
    /// Keys the saved buyout, so it must be unique.
    /// </summary>
    public string id;
    public GSUnlockCondition[] conditions;
    public GSConditionOperators conditionOperator;

    public bool IsInitialized
    {
        get { return conditions != null && conditions.Length > 0; }
    }

    public bool IsBought
    {
        get { return PlayerPrefs.GetInt("UnlockBought" + id) == 1; }
        set
        {
            PlayerPrefs.SetInt("UnlockBought" + id, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool IsUnlocked
    {
        get
        {
            if (!IsInitialized || IsBought)
                return true;

            bool and = conditionOperator == GSConditionOperators.AND;
            foreach (var condition in conditions)
            {
                if (condition.IsMet != and)
                    return !and;
            }
            return and;
        }
    }

    /// <summary>
    /// "To unlock:" and one line a condition.
    /// </summary>
    public string GetDescription()
    {
        var text = Localizator.Get(LocalizatorStrings.UnlockInitialDescription);
        if (conditions != null)
        {
            foreach (var condition in conditions)
                text += "\n" + condition.GetDescription();
        }
        return text;
    }
}

/// <summary>
/// Playing time in minutes, total scores or duels won reaching value.
/// </summary>
[Serializable]
public class GSUnlockCondition
{
    public GSUnlockConditionTypes type;
    public int value;

    public bool IsMet
    {
        get
        {
            switch (type)
            {
                case GSUnlockConditionTypes.ByPlayingTime:
                    return GSApp.PlayingTime >= value * 60;
                case GSUnlockConditionTypes.ByScores:
                    return ProductInfo.Instance.CalculateScores() >= value;
                default:
                    return GSApp.DuelsWon >= value;
            }
        }
    }

    public string GetDescription()
    {
        switch (type)
        {
            case GSUnlockConditionTypes.ByPlayingTime:
                return string.Format(Localizator.Get(LocalizatorStrings.UnlockByTimeDescription), value);
            case GSUnlockConditionTypes.ByScores:
                return string.Format(Localizator.Get(LocalizatorStrings.UnlockByScoresDescription), value);
            default:
                return string.Format(Localizator.Get(LocalizatorStrings.UnlockByDuelsDescription), value);
        }
    }
}
