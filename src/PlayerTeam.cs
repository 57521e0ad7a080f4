/// <summary>
/// Team subclass adding no members, so it behaves exactly like Team.
/// </summary>
public class PlayerTeam : Team
{
}
