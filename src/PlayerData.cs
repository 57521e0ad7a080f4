/*
 * A serializable save record of the player's names, coordinates and ship, written and read by
 * Player.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[Serializable]
public class PlayerData {
    public String playerName;
    public String shipName;
    public SuperCoordinates playerCoordinates;
    public PersistentData playerShipData;
}
