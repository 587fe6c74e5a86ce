using UnityEngine;

public class UIBikeView : MonoBehaviour
{
	/// <summary>
	/// Bike.
	/// </summary>
	public GSBike item;

	/// <summary>
	/// The price label.
	/// </summary>
	public UILabel price;
    public UILabel title;
    public UIWidget background;

	/// <summary>
	/// Raises the start event.
	/// </summary>
	private void Start()
    {
        useGUILayout = false;
    }

	/// <summary>
	/// Updates the view.
	/// </summary>
	private void UpdateView()
    {
        // Free bikes and bought bikes both show no price.
        if (item.price <= 0 || item.Purchased)
        {
			price.text = string.Empty;
		}
        else
        {
			price.text = "$" + item.price;
        }
        title.text = item.title;
    }

	/// <summary>
	/// Raises the click event.
	/// </summary>
	private void OnClick()
	{
		// Needs a UIBikeCustomize among the parents.
		ComponentUtils.GetParentComponent<UIBikeCustomize>(this).BikeSelected(item);
	}
}
