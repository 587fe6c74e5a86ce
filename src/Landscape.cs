/*
 * Inspector container for the road, offroad and wall materials and the road width.
 */
using UnityEngine;

public class Landscape : MonoBehaviour {
    public Material roadMaterial;
    public Material offroadMaterial;
    public Material wallMaterial;
    public float roadWidth = 5;
}
