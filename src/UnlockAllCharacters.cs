/*
 * Unlocks the six listed microfigs for both the playable and the opponent side through
 * UnlockManager in a single call.
 */
using UnityEngine;

public class UnlockAllCharacters : MonoBehaviour
{
	public void UnlockAllGameCharacters()
	{
		UnlockManager.Instance.UnlockPlayableMicrofig(Microfig.Bane);
		UnlockManager.Instance.UnlockPlayableMicrofig(Microfig.Batman);
		UnlockManager.Instance.UnlockPlayableMicrofig(Microfig.Catwoman);
		UnlockManager.Instance.UnlockPlayableMicrofig(Microfig.CptCold);
		UnlockManager.Instance.UnlockPlayableMicrofig(Microfig.Robin);
		UnlockManager.Instance.UnlockPlayableMicrofig(Microfig.TheFlash);

		// Opponent unlocks are a separate set, so the same six names are repeated here.
		UnlockManager.Instance.UnlockOpponentMicrofig(Microfig.Bane);
		UnlockManager.Instance.UnlockOpponentMicrofig(Microfig.Batman);
		UnlockManager.Instance.UnlockOpponentMicrofig(Microfig.Catwoman);
		UnlockManager.Instance.UnlockOpponentMicrofig(Microfig.CptCold);
		UnlockManager.Instance.UnlockOpponentMicrofig(Microfig.Robin);
		UnlockManager.Instance.UnlockOpponentMicrofig(Microfig.TheFlash);
	}
}
