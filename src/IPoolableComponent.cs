using UnityEngine;

/// <summary>
/// Represents a MonoBehaviour designed to be dormant when upool (i.e., !gameObject.activeInHierarchy)
/// and respond to Recommission when it needs to be brought back to life.
/// </summary>
public interface IPoolableComponent
{
    void Recommission();
}
