/// <summary>
/// Scores returning home as the AI's homesick factor times the homesickness passed in.
/// </summary>
public struct HomeCommand : ICommand
{
	private float value;

	public HomeCommand(ShipAI ai, float homesickness)
	{
		this.value = ai.homesickFactor * homesickness;
	}

	public float Value
	{
		get
		{
			return value;
		}
	}

	public override string ToString ()
	{
		return "Home (" + value.ToString ("0.##") + ")";
	}

}
