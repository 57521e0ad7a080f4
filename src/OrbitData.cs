/*
 * Serializable save record of an Orbit's target id, distance, angle and period.
 */
using UnityEngine;

[System.Serializable]
public class OrbitData
{
   public string orbittedId;
   public float distance;
   public float angle;
   
   public float period;
}
