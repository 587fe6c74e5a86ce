/*
 * Inspector container that links a ComposedRumpPattern with an array of generation objects; it has
 * no behaviour of its own.
 */
using UnityEngine;

public class ComposedRump : MonoBehaviour {
    public ComposedRumpPattern pattern;
    public GameObject[] generations;
}
