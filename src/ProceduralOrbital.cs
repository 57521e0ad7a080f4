/*
 * Base for components that report an orbit width and generate data positioned relative to a core.
 */
using UnityEngine;

public abstract class ProceduralOrbital : MonoBehaviour
{
    public abstract float OrbitWidth { get; }
    public abstract PersistentData GenerateOrbit(PersistentData core, float angle, float distance, int depth, System.Random random);
}
