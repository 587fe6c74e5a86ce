/*
 * Inspector container for the balk, pylon and plank transforms of a pattern, plus a plank length.
 */
using UnityEngine;

public class ComposedRumpPattern : MonoBehaviour {
    public Transform[] balks;
    public Transform[] pylons;
    public Transform[] planks;
    public float planksLenght = 4;
}
