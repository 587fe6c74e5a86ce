/*
 * Inspector container for the pole and plank prefabs, road collider, offset and segment length of
 * a fence.
 */
using UnityEngine;

public class Fence : MonoBehaviour {
    public GameObject pole;
    public GameObject planks;
    public Collider road;
    public Vector3 offset;
    public float length = 2;
}
