/// <summary>Bit flags saved in PersistedData.</summary>
[System.Flags]
public enum PersistedFlags
{
    StartHeroHasBeenChosen = 1, MuteSound = 2, TutorialCL1ContentShown = 4, TutorialCL1DrivingShown = 8, TutorialCL2AttackShown = 16
}
