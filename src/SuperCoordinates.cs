/*
 * Locates a point as a universe name, an integer sector cell (uX, uZ) and a local offset in world
 * units from that sector's centre. Map coordinates fold both into one float per axis, where a
 * sector spans one map unit and its centre sits at cell + 0.5; FromMapCoord and MapCoordinates
 * convert between the two forms. Normalized shifts the cell so the local offset lies within about
 * half a sector, and GetSectorId and FromSectorId write and read the sector_universe_x_z string.
 */
using UnityEngine;

[System.Serializable]
public class SuperCoordinates
{
	public const float SECTOR_SIZE = 4000f;
    /// <summary>
    /// Slack past the sector's half-size before OutOfSector reports true.
    /// </summary>
    public const float EDGE_BUFFER = 1f;

	public string universe;
	public int uX;
	public int uZ;
	public float localX;
	public float localZ;

    public SuperCoordinates() { }

	public SuperCoordinates(SuperCoordinates original)
	{
		this.universe = original.universe;
		this.uX = original.uX;
		this.uZ = original.uZ;
		this.localX = original.localX;
		this.localZ = original.localZ;
	}

	public SuperCoordinates(string universe, int ux, int uz, float x, float z)
	{
		this.universe = universe;
		this.uX = ux;
		this.uZ = uz;
		this.localX = x;
		this.localZ = z;
	}

	public static SuperCoordinates FromSectorId (string sectorId)
	{
		SuperCoordinates result = new SuperCoordinates ();

		string[] components = sectorId.Split ('_');
		// Index 0 is the prefix; with fewer than four parts uX and uZ stay zero and only a warning
		// is logged, and int.Parse throws on non-numeric parts.
		if (components.Length > 1)
			result.universe = components [1].ToLower ();
		if (components.Length > 3) {
			result.uX = int.Parse (components [2]);
			result.uZ = int.Parse (components [3]);
		} else
			Debug.LogWarning ("Not a valid SuperCoordinate sectorId: " + sectorId);

		return result;
	}

	public static SuperCoordinates FromMapCoord (Vector3 mapCoord, string universe)
	{
		SuperCoordinates result = new SuperCoordinates ();
		result.universe = universe;
		result.uX = Mathf.FloorToInt(mapCoord.x);
		result.uZ = Mathf.FloorToInt(mapCoord.z);
		// e.g. mapCoord.x 2.75 gives uX 2 and localX (2.75 - 2 - 0.5) * 4000 = 1000.
		result.localX = (mapCoord.x - result.uX - 0.5f) * SECTOR_SIZE;
		result.localZ = (mapCoord.z - result.uZ - 0.5f) * SECTOR_SIZE;
		return result;
	}

	public static SuperCoordinates Normalized (SuperCoordinates super)
	{
		// e.g. localX 2500 gives 2500 / 4000 = 0.625, rounding to dX 1, so localX becomes -1500
		// and uX grows by one.
		int dX = (int)Mathf.Round (super.localX / SECTOR_SIZE);
		int dZ = (int)Mathf.Round (super.localZ / SECTOR_SIZE);

		float localX = super.localX - dX * SECTOR_SIZE;
		float localZ = super.localZ - dZ * SECTOR_SIZE;

		SuperCoordinates result = new SuperCoordinates {
			universe = super.universe,
			uX = super.uX + dX,
			uZ = super.uZ + dZ,
			localX = localX,
			localZ = localZ
		};

		return result;
	}
		
	public static float Distance (SuperCoordinates s1, SuperCoordinates s2)
	{
		// Map distance times SECTOR_SIZE yields world units.
		return Vector3.Distance (s1.MapCoordinates, s2.MapCoordinates) * SECTOR_SIZE;
	}

	public Vector3 LocalCoordinates
	{
		get
		{
			return new Vector3(localX, 0, localZ);
		}
	}

	public Vector3 MapCoordinates
	{
		get
		{
			float mapX = uX + localX / SECTOR_SIZE + 0.5f;
			float mapZ = uZ + localZ / SECTOR_SIZE + 0.5f;
			return new Vector3 (mapX, 0, mapZ);
		}
	}

	public bool OutOfSector
	{
		get
		{
			if (localX < -SECTOR_SIZE / 2 - EDGE_BUFFER)
				return true;
			else if (localX > SECTOR_SIZE / 2 + EDGE_BUFFER)
				return true;
			else if (localZ < -SECTOR_SIZE / 2 - EDGE_BUFFER)
				return true;
			else if (localZ > SECTOR_SIZE / 2 + EDGE_BUFFER)
				return true;
			else
				return false;
		}
	}

	public string GetSectorId ()
	{
		return "sector_" + universe + "_" + uX.ToString () + "_" + uZ.ToString ();
	}

	public string DisplayFormat
	{
		get
		{
			// Maps the local offset to a two-digit percentage across the sector; e.g. localX 0
			// gives (0 + 2000) * 100 / 4000 = 50.
			string dX = ((int)((localX + SECTOR_SIZE / 2) * 100 / SECTOR_SIZE)).ToString ("D2");
			string dZ = ((int)((localZ + SECTOR_SIZE / 2) * 100 / SECTOR_SIZE)).ToString ("D2");
			return uX + "." + dX + " x " + uZ + "." + dZ;
		}
	}

	public override string ToString ()
	{
		return GetSectorId () + " " + localX + " x " + localZ;
	}

}
