/*
 * Marks its level content as a stunt segment on registration and tells that content once when the
 * player enters the trigger. It fires again only after the content's reset clears the flag.
 */
using System;
using UnityEngine;

public class StuntTrigger : ContentElement
{
    #region Private Variables
    private LevelContent levelContent;
    private bool hasBeenTriggered;
    #endregion

    #region Updates
    private void OnTriggerEnter(Collider other)
    {
        if (!hasBeenTriggered && other.tag.Equals("Player"))
        {
            hasBeenTriggered = true;
            levelContent.StuntTriggered();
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
        // Kept for OnTriggerEnter, so registration must happen before the player reaches the
        // trigger.
        this.levelContent = levelContent;

        levelContent.MarkAsStuntSegment();
        levelContent.RegisterDoReset(DoReset);
    }

    public override void UnregisterActionMethods(LevelContent levelContent)
    {
        levelContent.UnregisterDoReset(DoReset);
    }
    #endregion
}
