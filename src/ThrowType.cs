/*
 * Holds per-character settings for a thrown object: mesh, effects, offsets, spin and throw arc
 * ranges.
 */
using UnityEngine;

public class ThrowType : MonoBehaviour
{
	public CharacterName relatedCharacter;
	public GameObject mesh;
	[HideInInspector] public GameObject effect;
	public GameObject[] effects;
	public Vector3 onHitMeshOffset;
	public Vector3 effectOffset;
	public bool effectOnlyOnHit;
	public bool rotateObjet;
	public Vector3 rotateAxis;
	[Range(0, 90)]
	public float rotateSpeed;
	[Range(0, 20)] public float throwSpeed = 3;
	[Range(0, 20)] public float throwHeightMin = 3;
    [Range(0, 20)] public float throwHeightMax = 6;
    [Range(0, 20)] public float throwDistance = 3;

	public void SetupEffects()
	{
		// effects must hold at least one entry; this picks the first.
		effect = effects[0];
	}

	private void AssignEffect(int i)
	{
		// An out-of-range index leaves the current effect unchanged.
		if(i >= 0 && i < effects.Length)
		{
			effect = effects[i];
		}
	}

}
