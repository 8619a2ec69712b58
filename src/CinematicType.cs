/// <summary>
/// Cutscene kinds from 1; GameManager plays Intro after Loading, otherwise an outro.
/// </summary>
public enum CinematicType
{
    Intro = 1, OutroHeroWin = 2, OutroVillainWin = 3
}
