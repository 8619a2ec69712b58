public enum GameState
{
    Started, Chase, TransitionToShowdown, Showdown, TransitionToChase
}
