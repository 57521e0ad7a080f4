/*
 * Fills a square of axial coordinates from -7 to 7 on both axes, naming each cell by its
 * coordinate and optionally showing it as debug text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipGrid : HexGrid<ShipGridCell>
{
	public bool showCoordinates = false;
	public override void CreateCells()
	{
		for (int y = -7; y <= 7; y++) {
			for (int x = -7; x <= 7; x++) {
				AddCellAt (x, y);
			}
		}
		foreach (ShipGridCell cell in AllCells) {
			cell.gameObject.name = cell.Coordinates.ToString();
			cell.debugCanvas.gameObject.SetActive (showCoordinates);
			if (showCoordinates)
			{
				cell.debugText.text = cell.Coordinates.axialX + "," + cell.Coordinates.axialY;
			}
		}
	}
}
