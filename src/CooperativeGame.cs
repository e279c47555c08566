/// <summary>
/// Multiplayer game subtype that adds no members of its own to MultiplayerGame.
/// </summary>
public class CooperativeGame : MultiplayerGame
{
}
