/*
 * Save record for a location, carrying only the common persistent fields.
 */
using UnityEngine;

[System.Serializable]
public class LocationData : PersistentData
{
}
