/*
 * Exposes the read-only flag IsAdSupport, whose backing field starts true and is never changed by
 * this class.
 */
using UnityEngine;

public static class iOSUtils
{
    private static bool isAdSupport = true;

    public static bool IsAdSupport
    {
        get
        {
            return isAdSupport;
        }
    }
}
