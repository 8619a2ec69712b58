using UnityEngine;

/// <summary>The plain animator controllers of the match's characters, in place of controller assets.</summary>
public static class CharacterAnimators
{
    /// <summary>
    /// For an animator on a child of the Character (HitAnimationCallback, ShowProp and HideProp read
    /// the parent) that also holds an AniEventHandler with sfxCategory Car: the attack states throw
    /// through its animation events, holding prop 0 while they play; every stunt whooshes, and
    /// Robin's hold and throw his prop 1.
    /// </summary>
    public static AnimatorControllerStandIn Controller(CharacterName character)
    {
        AnimatorControllerStandIn c = new AnimatorControllerStandIn(character + " Match");
        c.Param("WheelValue", AnimatorControllerParameterType.Float);
        c.Param("HitValue", AnimatorControllerParameterType.Float);
        c.Param("FullStopIndex", AnimatorControllerParameterType.Int);
        c.AddState("Driving", 1f, loop: true);
        c.AddState("ForwardAttack", 0.8f, trigger: "ForwardAttack", next: "Driving").Event(0.3f, "PlayerAttackForward").With(HeldProp(0));
        c.AddState("BackwardAttack", 0.8f, trigger: "BackwardAttack", next: "Driving").Event(0.3f, "OpponentAttackBackwards").With(HeldProp(0));
        c.AddState("Hit", 0.5f, trigger: "Hit", next: "Driving").With(new HitAnimationCallback());
        for (int i = 1; i <= 3; i++)
        {
            AnimatorStateStandIn stunt = c.AddState("Stunt_" + i, 1f, trigger: "Stunt_" + i, next: "Driving")
                .Event(0.2f, "TriggerAudio", (int)CarSounds.DoppleShortWhoosh);
            if (character == CharacterName.Robin)
                stunt.Event(0.5f, "RobinStuntAttack").With(HeldProp(1));
        }
        c.AddState("FullStop", 1f, next: "Driving", loop: true).When("FullStop", true);
        return c;
    }

    /// <summary>Shows the character's prop propID as the state starts and hides its props as it ends.</summary>
    static StateMachineBehaviour[] HeldProp(int propID)
    {
        return new StateMachineBehaviour[] { SceneKit.Set(new ShowProp(), "showPropWithID", true, "propID", propID),
            SceneKit.Set(new HideProp(), "hideOnExit", true) };
    }
}
