/// <summary>
/// A command with no state whose value is fixed at zero.
/// </summary>
public class HoldCommand : ICommand
{
	public HoldCommand()
	{
	}

	public float Value
	{
		get
		{
			return 0;
		}
	}
}
