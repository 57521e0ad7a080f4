/*
 * Holds an object's visibility as a base value plus a runtime modifier; VisibilityManager uses the
 * sum as a power-of-two divisor on distance.
 */
using UnityEngine;

public class Visible : MonoBehaviour
{
    public float baseVisibility = 0f;
    public float dynamicModifier = 0f;

    public float Visibility => baseVisibility + dynamicModifier;
}
