using UnityEngine;

/// <summary>
/// UI bike paint view.
/// </summary>
public class UIBikePaintCustomizeView : MonoBehaviour
{
    /// <summary>
    /// Bike paint.
    /// </summary>
    public GSBikePaint BikePaint;

    /// <summary>
    /// Price label.
    /// </summary>
    public UILabel Price;

    /// <summary>
    /// Icon.
    /// </summary>
    public UITexture Icon;

    /// <summary>
    /// Background.
    /// </summary>
    public UISlicedSprite Background;

    /// <summary>
    /// Locked label image.
    /// </summary>
    public UITexture Locked;

    /// <summary>
    /// Updates view.
    /// </summary>
    public void UpdateView()
    {
        if (!BikePaint.IsBought)
        {
            Price.text = "$" + BikePaint.Price;
        }
        else 
        {
            Price.text = string.Empty;
        }

        // A fresh material per view lets each paint show its own icon; writing to the shared
        // material would repaint every clone.
        Material icon_material = ComponentUtils.Clone<Material>(Icon.material);
        icon_material.name = "CloneMaterial";
        icon_material.mainTexture = BikePaint.Icon;
        Icon.material = icon_material;
        
        // Paints without an unlock component leave the lock image as it is.
        if (BikePaint.UnlockComponent)
        {
            Locked.gameObject.SetActive(!BikePaint.UnlockComponent.Unlock.IsUnlocked);                       
        }

        // Bought paints get a light half-transparent background, unbought ones a dark one.
        if (BikePaint.IsBought)
        {
            Background.color = new Color(1, 1, 1, .5f);
        }
        else {
            Background.color = new Color(0, 0, 0, .5f);
        }       
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    private void OnClick()
    {
        // Needs a UIBikeCustomize among the parents; the view is inert otherwise.
        ComponentUtils.GetParentComponent<UIBikeCustomize>(this).PaintSelected(BikePaint);
    }
}
