/// <summary>
/// Physics layers named in code, as numbers; Const holds the other layers (Rider 8, Bike 9, Land 10,
/// Activator 16, BikeTrigger 17, Gui 30).
/// </summary>
public enum PhysLayers
{
    Building = 11,
    Hidden = 12,
}
