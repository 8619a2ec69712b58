/*
 * Calls LevelManager.BoostSpeed the first time a Player-tagged collider enters the pad; the flag
 * blocks repeats until the owning LevelContent runs DoReset.
 */
using UnityEngine;

public class BoostPad : ContentElement
{
    bool hasBeenTriggered;

    void OnTriggerEnter(Collider other)
    {
        if (!hasBeenTriggered && other.tag.Equals("Player"))
        {
            hasBeenTriggered = true;
            LevelManager.Instance.BoostSpeed();
        }
    }

    public override void DoReset()
    {
        hasBeenTriggered = false;
    }

    #region Interface

    /// <summary>
    /// Without this registration the flag is never cleared, so a reused pad would not boost again.
    /// </summary>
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
