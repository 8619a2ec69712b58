/// <summary>
/// Two values for moving between chase and showdown, numbered zero and one.
/// </summary>
public enum TransitionType
{
    ChaseToShowdown, ShowdownToChase
}
