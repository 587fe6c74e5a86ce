using UnityEngine;

/// <summary>
/// UI bike painter.
/// </summary>
public class UIBikePaintCustomize : MonoBehaviour
{
    /// <summary>
    /// Paint sample.
    /// </summary>
    public UIBikePaintCustomizeView ViewSource;

    /// <summary>
    /// Bike customization.
    /// </summary>
    public UIBikeCustomize BikeCustomize;

    /// <summary>
    /// Paints grid.
    /// </summary>
    public UIGrid Grid;
}
