using UnityEngine;
using Xunit;
public class ZzCineScratch
{
    [Fact]
    public void Scratch()
    {
        TestGame.Boot();
        TestGame.Run("wait 1", "click EnterGame", "wait 1.5");
        var c = CinematicManager.Instance;
        for (int i = 0; i < 16; i++) { TestGame.Run("wait 0.5"); System.Console.WriteLine($"SCR {i} {GameManager.Instance.CurrentAppState} {c.specificCinematicAnimator.CurrentStateName} {c.heroAnimators[0].CurrentStateName} player {LevelManager.Instance.playerCar.carTransform.position} cam {c.cinematicsCamera.enabled}"); }
        System.Console.WriteLine("SCR ts " + Time.timeScale); TestGame.Run("key Return"); System.Console.WriteLine("SCR ts " + Time.timeScale); GameManager.Instance.ChangeAppState(AppState.Cinematic);
        for (int i = 0; i < 12; i++) { TestGame.Run("wait 0.5"); System.Console.WriteLine($"SCR {i} {GameManager.Instance.CurrentAppState} {c.specificCinematicAnimator.CurrentStateName} {c.heroAnimators[0].CurrentStateName} broom {c.outroBroom.activeSelf}"); }
    }
}
