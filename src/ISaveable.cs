/*
 * Contract for types that load from and produce save data of type T.
 */
using UnityEngine;

public interface ISaveable<T>
{
    void LoadFromData(T data);
    T GetSaveData();
}
