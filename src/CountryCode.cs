using System.Globalization;

public static class CountryCode
{
    /// <summary>
    /// Two-letter ISO code of the current region in upper case, e.g. "US"; empty when the region is
    /// unknown (the invariant region "IV" included).
    /// </summary>
    public static string Get()
    {
        try
        {
            string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            if (code != null && code.Length == 2 && code != "IV")
                return code.ToUpperInvariant();
        }
        catch (System.Exception)
        {
        }
        return string.Empty;
    }
}
