/*
 * Asset listing the node definitions of one branch, created from the Procedural menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Sector Branch", menuName = "Procedural/Sector Branch")]
public class SectorBranchDefinition : ScriptableObject {
    public List<SectorNodeDefinition> nodeDefinitions;
}
