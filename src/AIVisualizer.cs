/*
 * Holds UI references for showing ship AI state; setting Command writes the command's string form
 * into commandText.
 */
using UnityEngine;
using TMPro;

public class AIVisualizer : MonoBehaviour
{
	public VectorVisualizer intercept;
	public VectorVisualizer avoidance;
	public VectorVisualizer steering;

	public TextMeshProUGUI commandText;
	public TextMeshProUGUI commandValues;

	public ICommand Command
	{
		set
		{
			commandText.text = value.ToString ();
		}
	}
}
