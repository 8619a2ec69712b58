using UnityEngine;

/// <summary>The plain animator controllers of the match's characters, in place of controller assets.</summary>
public static class CharacterAnimators
{
    /// <summary>
    /// For an animator on a child of the Character (HitAnimationCallback reads the parent) that also
    /// holds an AniEventHandler: the attack states throw through its animation events.
    /// </summary>
    public static AnimatorControllerStandIn Controller(CharacterName character)
    {
        AnimatorControllerStandIn c = new AnimatorControllerStandIn(character + " Match");
        c.Param("WheelValue", AnimatorControllerParameterType.Float);
        c.Param("HitValue", AnimatorControllerParameterType.Float);
        c.Param("FullStopIndex", AnimatorControllerParameterType.Int);
        c.AddState("Driving", 1f, loop: true);
        c.AddState("ForwardAttack", 0.8f, trigger: "ForwardAttack", next: "Driving").Event(0.3f, "PlayerAttackForward");
        c.AddState("BackwardAttack", 0.8f, trigger: "BackwardAttack", next: "Driving").Event(0.3f, "OpponentAttackBackwards");
        c.AddState("Hit", 0.5f, trigger: "Hit", next: "Driving").With(new HitAnimationCallback());
        for (int i = 1; i <= 3; i++)
            c.AddState("Stunt_" + i, 1f, trigger: "Stunt_" + i, next: "Driving");
        c.AddState("FullStop", 1f, next: "Driving", loop: true).When("FullStop", true);
        return c;
    }
}
