/*
 * Interface exposing a PersistentObject and a modifier value that depends on distance.
 */
using UnityEngine;

public interface IVisibilityModifier
{
    PersistentObject Persistent { get; }
    float GetModifierAt(float distance);
}
