/*
 * Holds a single inspector-editable integer, valueInt, on a GameObject.
 */
using UnityEngine;

public class Value : MonoBehaviour {
    public int valueInt;
}
