/*
 * A Backdrop whose tint is set by UpdateColor and kept in current.
 */
using UnityEngine;

public class ColoredBackdrop : Backdrop {

    public Color current;

    public void UpdateColor(Color color)
    {
        current = color;
        material.SetColor("_TintColor", color);
    }

}
