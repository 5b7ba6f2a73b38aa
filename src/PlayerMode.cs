/// <summary>
/// How a player is driven; WaitingForPlayersUI sets Online for both players.
/// </summary>
public enum PlayerMode
{
    Offline,
    AI,
    Online
}
