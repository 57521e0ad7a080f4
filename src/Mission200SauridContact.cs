/*
 * Declares a mission type that adds nothing to the Mission base.
 */
using UnityEngine;

public class Mission200SauridContact : Mission
{
}
