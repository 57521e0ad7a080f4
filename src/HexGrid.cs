using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid of hex cells in axial coordinates, laid flat on the XZ plane. A column (fixed axialX)
/// runs along +z and neighbouring cell centres are cellSpacing apart.
/// </summary>
public abstract class HexGrid<T> : MonoBehaviour where T : MonoBehaviour, IHexCell
{
	// Axial offsets of the six neighbours, clockwise from straight ahead.
	static readonly HexCoordinates[] directions = {
		new HexCoordinates (0, 1), new HexCoordinates (1, 0), new HexCoordinates (1, -1),
		new HexCoordinates (0, -1), new HexCoordinates (-1, 0), new HexCoordinates (-1, 1)
	};

	public T cellPrefab;
	public float cellSpacing = 1f;

	[NonSerialized]
	Dictionary<HexCoordinates, T> _cells;
	[NonSerialized]
	bool cellsCreated = false;

	Dictionary<HexCoordinates, T> cells
	{
		get {
			if (_cells == null) {
				_cells = new Dictionary<HexCoordinates, T> ();
			}
			return _cells;
		}
	}

	public ICollection<T> AllCells
	{
		get {
			EnsureCells ();
			return cells.Values;
		}
	}

	/// <summary>
	/// Fills the grid through AddCellAt; run once, on Awake or the first query.
	/// </summary>
	public abstract void CreateCells();

	public T AddCellAt(int x, int y)
	{
		HexCoordinates coord = new HexCoordinates (x, y);
		if (cells.ContainsKey (coord)) {
			return cells [coord];
		}
		T cell = Instantiate (cellPrefab, transform, false);
		cell.transform.localPosition = GetCellPosition (coord);
		cell.Coordinates = coord;
		cells [coord] = cell;
		return cell;
	}

	/// <summary>
	/// Null when the coordinates lie outside the grid.
	/// </summary>
	public T GetCell(HexCoordinates coord)
	{
		EnsureCells ();
		T cell;
		cells.TryGetValue (coord, out cell);
		return cell;
	}

	/// <summary>
	/// The neighbours that lie on the grid.
	/// </summary>
	public HexCoordinates[] GetNeighbors(HexCoordinates coord)
	{
		EnsureCells ();
		List<HexCoordinates> neighbors = new List<HexCoordinates> (6);
		foreach (HexCoordinates dir in directions) {
			HexCoordinates n = new HexCoordinates (coord.axialX + dir.axialX, coord.axialY + dir.axialY);
			if (cells.ContainsKey (n)) {
				neighbors.Add (n);
			}
		}
		return neighbors.ToArray ();
	}

	/// <summary>
	/// Adds to visited every coordinate reachable from start through neighbours that pass the
	/// predicate; nothing is added when start itself fails.
	/// </summary>
	public void FloodFill(HexCoordinates start, HashSet<HexCoordinates> visited, Func<HexCoordinates, bool> predicate)
	{
		if (visited.Contains (start) || !predicate (start)) {
			return;
		}
		Queue<HexCoordinates> open = new Queue<HexCoordinates> ();
		visited.Add (start);
		open.Enqueue (start);
		while (open.Count > 0) {
			HexCoordinates current = open.Dequeue ();
			foreach (HexCoordinates dir in directions) {
				HexCoordinates n = new HexCoordinates (current.axialX + dir.axialX, current.axialY + dir.axialY);
				if (!visited.Contains (n) && predicate (n)) {
					visited.Add (n);
					open.Enqueue (n);
				}
			}
		}
	}

	/// <summary>
	/// Local position of a cell centre, e.g. (0,1) is cellSpacing ahead of the origin and (1,0)
	/// is to the right and half a cell ahead.
	/// </summary>
	public Vector3 GetCellPosition(HexCoordinates coord)
	{
		float x = cellSpacing * Mathf.Sqrt (3f) / 2f * coord.axialX;
		float z = cellSpacing * (coord.axialY + coord.axialX / 2f);
		return new Vector3 (x, 0f, z);
	}

	protected virtual void Awake()
	{
		EnsureCells ();
	}

	void EnsureCells()
	{
		// The flag is set first, so CreateCells may read AllCells while it builds.
		if (!cellsCreated) {
			cellsCreated = true;
			CreateCells ();
		}
	}
}
