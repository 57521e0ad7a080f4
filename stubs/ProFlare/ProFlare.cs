// Stand-in for the ProFlare lens flare component (plain engine stand-in: keeps what the game sets).
using UnityEngine;

public class ProFlare : MonoBehaviour
{
    public float GlobalScale = 100f;
}
