/*
 * Forwards calls to game singletons: attacks by the level's player or villain car, a prop throw
 * with Robin's taunt sound, and sound playback.
 */
using UnityEngine;

public class AniEventHandler : MonoBehaviour {

    public SfxCategory sfxCategory;

    public void OpponentAttackBackwards()
    {
        LevelManager.Instance.villainCar.AttackBackward (CharacterHost.AI);
    }

	public void PlayerAttackForward()
	{		
		LevelManager.Instance.playerCar.AttackForward (CharacterHost.Player);
	}

    public void RobinStuntAttack()
    {
        LevelManager.Instance.playerCar.characterManager.CurrentCharacter.ThrowProp(1);
        AudioController.Instance.PlayAudio(Microfig.Robin, (int)SfxCharacters.RobinTaunt);
    }

    /// <summary>
    /// Plays clip id from the category chosen in the Inspector on sfxCategory.
    /// </summary>
    public void TriggerAudio(int id)
    {
        AudioController.Instance.PlayAudio(sfxCategory, id);
    }
}
