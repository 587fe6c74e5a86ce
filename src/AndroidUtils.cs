using UnityEngine;

public static class AndroidUtils
{
    private const float tabletDiagonalInches = 6.5f;

    /// <summary>
    /// A screen diagonal of 6.5 inches or more counts as a tablet; an unknown dpi (0) never does.
    /// </summary>
    public static bool IsTablet
    {
        get
        {
            if (Screen.dpi <= 0)
                return false;

            float width = Screen.width / Screen.dpi;
            float height = Screen.height / Screen.dpi;
            return System.Math.Sqrt(width * width + height * height) >= tabletDiagonalInches;
        }
    }
}
