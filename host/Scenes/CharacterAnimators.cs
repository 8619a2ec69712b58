using UnityEngine;
using static SceneKit;

/// <summary>The plain animator controllers of the match's characters, in place of controller assets.</summary>
public static class CharacterAnimators
{
    public static AnimatorControllerStandIn Controller(CharacterName character)
    {
        return new AnimatorControllerStandIn();
    }
}
