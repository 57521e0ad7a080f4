using UnityEngine;

/// <summary>
/// An object that governs attempted changes to a persistable value while saving that information for undo/redo/repeat purposes.
/// </summary>
public interface ICommand
{
    float Value { get; }
}
