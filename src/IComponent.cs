using UnityEngine;

/// <summary>
/// Denotes a MonoBehaviour with access to GameObject and Transform.
/// </summary>
public interface IComponent
{
    /// <summary>
    /// Alias of gameObject.
    /// </summary>
    GameObject GameObject { get; }
}
