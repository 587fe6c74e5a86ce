/*
 * Shared constants: layer numbers and masks, setting keys, sprite names, and a number formatter
 * for display.
 */
using UnityEngine;

public static class Const
{
	public const int
		Rider = 8,
		Bike = 9,
		Land = 10,
		Activator = 16,
		BikeTrigger = 17;
	
	public const string
		Effects = "Effects",
		Music = "Music",
		Control = "Control";
	
	public const int
		Gui = 30,
		GuiMask = 1 << 30;
	
	public const int
		LandMask = 1 << 10;

	public const string
		StarOn = "star_yes",
		StarOff = "star_no";

	public const string
	CupOn = "cup_on",
	CupOff = "cup_no";
	
	public const string
		FirstTimeLaunch = "FirstTimeLaunch";
	
	public const int
		FastestQualityLevel = 0;
	
	public static string ConvertIfTooLarge(float num)
	{
		// Above 1000 it shows floored thousands, so 1999.5 gives "1k". Otherwise it prints rounded
		// with group separators, so 999.6 gives "1,000".
		if (num > 1000)
		{
			return string.Format("{0}k", Mathf.FloorToInt(num / 1000));
		}

		return string.Format("{0:#,##0}", num);
	}
}
