/// <summary>
/// Four game phases, from Chase through the transition back.
/// </summary>
public enum GameState
{
    Chase, TransitionToShowdown, Showdown, TransitionToChase
}
