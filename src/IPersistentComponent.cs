using UnityEngine;

/// <summary>
/// A component whose state PersistentObject saves and restores with it, found by type name on
/// load; its data is any object the save can carry.
/// </summary>
public interface IPersistentComponent : ISaveable<object>
{
}
