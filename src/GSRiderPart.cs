using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of rider outfit, a prefab under Resources/Meshes named as in the character config. It
/// holds a skinned mesh and the names of the character bones it is bound to.
/// </summary>
public class GSRiderPart : MonoBehaviour
{
    public enum Group
    {
        Head,
        Arm,
        Body,
        Leg,
        Foot,
        Helmet,
    }

    public Group group;
    public string[] bones;
    public string title;
    public int price;
    public Texture icon;
    public GSUnlockComponent UnlockComponent;

    /// <summary>
    /// Parts priced 0 are always owned; ownership is keyed by the object name.
    /// </summary>
    public bool IsBought
    {
        get { return price <= 0 || PlayerPrefs.GetInt("RiderPartBought" + gameObject.name) == 1; }
        set
        {
            PlayerPrefs.SetInt("RiderPartBought" + gameObject.name, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Part of the saved outfit (GSApp.Character).
    /// </summary>
    public bool IsWeared
    {
        get { return System.Array.IndexOf(GSApp.CharacterParts, gameObject.name) >= 0; }
    }

    /// <summary>
    /// What a bought part is worth when sold: half its price.
    /// </summary>
    public int BackPrice
    {
        get { return price / 2; }
    }

    public bool CanBuy()
    {
        return !IsBought;
    }

    public bool CanSell()
    {
        return price > 0 && IsBought && !IsWeared;
    }

    /// <summary>
    /// The part that is put on the character; the prefab holds both, so this part itself.
    /// </summary>
    public GSRiderPart GetSkinnedPart()
    {
        return this;
    }

    /// <summary>
    /// The part whose price and ownership the shop shows; this part itself.
    /// </summary>
    public GSRiderPart GetUIPart()
    {
        return this;
    }

    /// <summary>
    /// The parts of one group, cheapest first.
    /// </summary>
    public static GSRiderPart[] LoadParts(Group group)
    {
        var parts = new List<GSRiderPart>();
        foreach (var item in Resources.LoadAll("Meshes", typeof(GSRiderPart)))
        {
            var part = item as GSRiderPart;
            if (part && part.group == group)
                parts.Add(part);
        }
        parts.Sort((a, b) => a.price.CompareTo(b.price));
        return parts.ToArray();
    }
}
