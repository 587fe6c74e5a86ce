using System;

/// <summary>
/// Keeps stored and computed values in a sane range, e.g. a negative or overflowed coin count.
/// </summary>
public static class Clamper
{
    public const int MaxMoney = 999999999;
    public const int MaxScores = 999999999;

    /// <summary>
    /// Above 0 so a clamped time never reads as "no best time yet" (0); below an hour so the
    /// m:ss.cc display does not wrap.
    /// </summary>
    public const float MinRaceTime = 0.01f;
    public const float MaxRaceTime = 3599.99f;

    public static int Money(int value)
    {
        return Math.Min(Math.Max(value, 0), MaxMoney);
    }

    public static int Scores(int value)
    {
        return Math.Min(Math.Max(value, 0), MaxScores);
    }

    public static float RaceTime(float value)
    {
        return Math.Min(Math.Max(value, MinRaceTime), MaxRaceTime);
    }
}
