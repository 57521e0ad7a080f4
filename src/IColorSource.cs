using UnityEngine;

/// <summary>
/// Represents a game object that is able to tell other game objects what color they ought to have.
/// </summary>
public interface IColorSource : IComponent
{
    /// <summary>
    /// Returns the color an object should take at the given world position.
    /// </summary>
    Color GetColorAt(Vector3 position);
}
