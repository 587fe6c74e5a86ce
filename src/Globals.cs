/*
 * Shared declarations used across the game: a rider-input interface; enums for device kinds,
 * localization keys, quality, unlock conditions, bonus positions, condition operators, tip display
 * conditions and languages; and the IJsonCoding contract that Json.Encode calls to serialize
 * custom objects. The file holds declarations only and no behaviour.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// An input source reports five independent booleans, so several controls can be pressed at the
/// same time and callers must settle any conflict, such as throttle and brake together.
/// </summary>
public interface IGSInput
{
    bool IsThrottlePressed();
    bool IsBrakePressed();
    bool IsJumpPressed();
    bool IsTiltLeftPressed();
    bool IsTiltRightPressed();
}

public enum DeviceType
{
    Unknown,
    Android,
    AndroidTablet,
    Iphone,
    Ipad,
}

/// <summary>
/// These members take implicit values from their position, so inserting one in the middle renumbers
/// every member after it; that matters anywhere a value is stored or compared as an integer rather
/// than by name.
/// </summary>
public enum LocalizatorStrings
{
    Apply,
    AskMeLater,
    Back,
    BeatYou,
    BikeMoreCoins,
    Brakes,
    Buttons,
    ButtonsSize,
    Buy,
    BuyMoreCoins,
    BuyMoreCoinsRequest,
    Cancel,
    ChooseControl,
    ClearAllData,
    ClearData,
    ClearDataSuccess,
    ClearProgressRequest,
    Coins,
    Connect,
    ConnectToFB,
    Continue,
    Control,
    DeadHeat,
    Delete,
    Done,
    Duels,
    DuelsLost,
    DuelsWon,
    EarnCoinsForFree,
    Effects,
    Error,
    Exit,
    ExitRequest,
    Fail,
    Finish,
    Free,
    FriendScores,
    GetFullVersion,
    GetMoreCoins,
    GetMoreGames,
    HighestScore,
    IFeelLucky,
    InProgress,
    InviteFriends,
    InviteToBeat,
    Jump_noun,
    Jump_verb,
    Level,
    License,
    Like,
    LikeRequest,
    LoadingLevel,
    LoadingNotifications,
    LoadingScene,
    LoadingScores,
    LoadingShadow,
    Locked,
    LogoutFromFB,
    MoreGames,
    Music,
    Next,
    No,
    NoInternet,
    NoThanks,
    Notifications,
    NsecLeft,
    Offline,
    Options,
    Pause,
    PlayAgainstYourself,
    PlayAlone,
    PleaseWait,
    Points,
    Power,
    Price,
    PrivacyPolicy,
    Prize,
    Purchase,
    PurchaseFailMessage,
    Rank,
    Rate,
    RateNow,
    RemoveAds,
    Restart,
    RestorePurchase,
    Score,
    Scores,
    SelectArena,
    SelectLevel,
    SelectOpponent,
    SellItemRequest,
    Shadow,
    Shop,
    Skip,
    SpecialOffer,
    Statistics,
    Subscribe,
    Throttle,
    ThxForPurchase,
    Tilt,
    TiltDeviceToTiltRider,
    TiltLeft,
    TiltRight,
    Time,
    TImePlayed,
    TotalCoins,
    TotalRaces,
    TotalScore,
    TransparentShadow,
    Unknown,
    Unlock,
    UnlockByDuelsDescription,
    UnlockByInviteDescription,
    UnlockByScoresDescription,
    UnlockByTimeDescription,
    UnlockInitialDescription,
    UnlockLevel,
    UnlockMoreCoinsRequest,
    UnlockPackage,
    UnlockPackageAllLevelDescription,
    UnlockPackageCoinsDescription,
    UnlockPackageDescription,
    UnlockPackageLevelDescription,
    UnlockPayRequest,
    Upgrade,
    UseAccelerometer,
    UseBigButtons,
    VideoRecording,
    VideoShareDescription,
    VideoShareHeader,
    VideoShareTags,
    WorldScores,
    WriteUs,
    Yes,
    You,
    YouAre,
    YouLose,
    YourScore,
    YouWin,
}

public enum QualityLevels
{
    Bad,
    Normal,
    Good,
}

/// <summary>
/// Used together with GSConditionOperators, which says whether several conditions combine with AND
/// or OR.
/// </summary>
public enum GSUnlockConditionTypes
{
    ByPlayingTime,
    ByScores,
    ByDuelsWon,
}

/// <summary>
/// The values are powers of two so that positions can be combined, for example First | Third = 5;
/// None (0) means no position, and a test is made with (value &amp; Second) != 0.
/// </summary>
[Flags]
public enum GSBonusPositions
{
    None = 0,
    First = 1,
    Second = 2,
    Third = 4,
}

public enum GSConditionOperators
{
    AND,
    OR,
}

public interface IJsonCoding
{
    void Encode(Hashtable hash);
}

public enum ShowCondition
{
    facebookTip,
    moneyTip,
    fbOnFinish,
    Default,
}

/// <summary>
/// As with the other enums here, the order sets each member's integer value.
/// </summary>
public enum LocalizatorLanguages
{
    EN,
    DE,
    FR,
    ES,
    IT,
    PT,
    TR
}
