using UnityEngine;

/// <summary>
/// Placed in the showdown trigger content: the player's first contact after each reset tells the
/// LevelManager that the showdown may start.
/// </summary>
public class ShowdownTrigger : ContentElement
{
    #region Private Variables
    private bool hasBeenTriggered;
    #endregion

    #region Updates
    private void OnTriggerEnter(Collider other)
    {
        if (!hasBeenTriggered && other.tag.Equals("Player"))
        {
            hasBeenTriggered = true;
            LevelManager.Instance.TransitionPointReached();
        }
    }

    public override void DoReset()
    {
        hasBeenTriggered = false;
    }
    #endregion

    #region Action Methods
    public override void RegisterActionMethods(LevelContent levelContent)
    {
        levelContent.RegisterDoReset(DoReset);
    }

    public override void UnregisterActionMethods(LevelContent levelContent)
    {
        levelContent.UnregisterDoReset(DoReset);
    }
    #endregion
}
