/*
 * Serializable pairing of two teams with a float disposition between them.
 */
using UnityEngine;

[System.Serializable]
public struct TeamDisposition
{
    public TeamId team1;
    public TeamId team2;
    public float disposition; // 0 to 100
}
