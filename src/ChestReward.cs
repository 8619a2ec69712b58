/*
 * Runs a short bump of the chest whenever its blueprint flag is set, and keeps the gift's starting
 * scale so DoReset can restore it. The static instance is set in Awake, so the last chest to wake
 * is the one others reach.
 */
using UnityEngine;
using System.Collections;

public class ChestReward : MonoBehaviour
{
	private static ChestReward instance;

	[HideInInspector]
	public bool chestReceivedBlueprint;
	public Transform giftTransform;
	public ParticleSystem particlesBuildSmoke;

	private Vector3 initialGiftScale;
	private Vector3 restPosition;

	#region Getters / Setters
	public static ChestReward Instance { get { return instance; } }
	public Vector3 InitialGiftScale { get { return this.initialGiftScale; } }
	#endregion

	#region Lyfe
	private void Awake()
	{
		instance = this;
		// Read in Awake, before any scaling, so DoReset returns the gift to its scene scale.
		this.initialGiftScale = this.giftTransform.localScale;
		this.restPosition = this.transform.localPosition;
	}

	private void Update()
	{
		if (chestReceivedBlueprint == true) {
			chestReceivedBlueprint = false;
			StartCoroutine(this.ChestReceivedBlueprint());
		}
	}

	private IEnumerator ChestReceivedBlueprint()
	{
		float t = 0f;
		// Bumps from the rest position, so a bump that starts during another ends in place.
		Vector3 y = this.restPosition;
		while (t < 1f)
		{
			t += Time.deltaTime * 7f;
			// The offset is t(1-t) along forward: 0.25 at t = 0.5 and zero at the end, so the
			// chest moves out and back.
			this.transform.localPosition = Vector3.Lerp(y, Vector3.Lerp(y + Vector3.forward, y, t), t);
			yield return null;
		}

	}
	#endregion

	#region Methods
	public void DoReset () {
		this.giftTransform.localScale = this.initialGiftScale;
	}
	#endregion
}
