/*
 * Describes a purchasable bike paint asset loaded from Resources/BikePaints, with its bike type,
 * price, icon and material. Ownership is stored in PlayerPrefs. It also looks up the paints for a
 * bike and the bike's default paint, named as the bike name plus "_Default".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GSBikePaint : MonoBehaviour
{
	
	private const string _defaultPaintName = "_Default";
	
	public GSBike.BikeTypes BikeType;	
	public int Price;
	
	public Texture Icon;
	public Material PaintMaterial;
	
	public bool IsBought
	{
		get
		{
			return Price <= 0 || PlayerPrefs.GetInt("IsBought" + gameObject.name) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("IsBought" + gameObject.name, value ? 1 : 0);
			PlayerPrefs.Save();	
		}
	}
	
	
	public bool IsUsing
	{
		get
		{
			// A paint counts as in use when the selected bike config equals this asset's name, so
			// paint asset names double as bike configs.
			return GSApp.Bike == gameObject.name;
		}
	}
	
	public GSUnlockComponent UnlockComponent;

	public static IEnumerable<GSBikePaint> LoadPaints(GSBike.BikeTypes bikeType)
	{
		var paintlist = new List<GSBikePaint>();
		foreach(var item in Resources.LoadAll("BikePaints", typeof(GSBikePaint)))
		{
			var paint =  item as GSBikePaint;
			if(paint && paint.BikeType == bikeType)
			{
				paintlist.Add(paint);
			}
		}
		
		// Sorted by ascending price, so the cheapest paints come first.
		paintlist.Sort((a,b)=> Comparer.Default.Compare(a.Price, b.Price));
		
		return paintlist.ToArray();
	}
	
	public static GSBikePaint GetDefautlPaintForBike(GSBike bike)
	{
		var paintSrc = Resources.Load("BikePaints/" + bike.gameObject.name + _defaultPaintName, typeof(GSBikePaint));
		return paintSrc as GSBikePaint;
	}
	
	public static string GetDefautlPaintNameForBike(GSBike bike)
	{
		return GetDefautlPaintNameForBike(bike.gameObject.name);
	}
	
	public static string GetDefautlPaintNameForBike(string bike)
	{
		return bike + _defaultPaintName;
	}
	
}
