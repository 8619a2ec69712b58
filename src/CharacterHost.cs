/// <summary>A default host is the player; Hero is the player's host.</summary>
public enum CharacterHost
{
    Player = 0, AI = 1, Hero = Player
}
