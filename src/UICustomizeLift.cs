/*
 * Empty marker; UICustomize finds it to reach the lift's Animation.
 */
using UnityEngine;

public class UICustomizeLift : MonoBehaviour
{
}
