/*
 * Inspector container for the tube and pylon materials, the ground collider, the generations and
 * the width.
 */
using UnityEngine;

public class Rump : MonoBehaviour {
    public Material tubeMaterial;
    public Material pylonMaterial;
    public Collider ground;
    public GameObject[] generations;
    public float width = 2;
}
