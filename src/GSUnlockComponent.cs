using UnityEngine;

/// <summary>
/// Locks the item on the same object (rider part, bike paint) behind Unlock; BuyoutPrice above 0
/// lets the player buy the lock off for coins.
/// </summary>
public class GSUnlockComponent : MonoBehaviour
{
    public GSUnlock Unlock;
    public int BuyoutPrice;
}
