using UnityEngine;

/// <summary>
/// A course of action for the ship AI; ChooseCommand picks the one with the highest Value.
/// </summary>
public interface ICommand
{
    float Value { get; }
}
