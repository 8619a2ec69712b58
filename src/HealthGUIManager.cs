/*
 * Shows player and opponent health as rows of UI icons under the first child of each health
 * object, and animates them. After a delay, setup builds each row once (or reuses it), marks icons
 * below current health as full and the rest as empty, then pops them in one by one. Each hit
 * empties the next icon from the right with a swell animation, tracked by per-side counters that a
 * reset zeroes. DoUpdate eases the row pivots toward the cars.
 */
using UnityEngine;
using System.Collections;

public class HealthGUIManager : MonoBehaviour
{
	////////////////////////////////////////////////////
	//				  Set up singleton				//
	// Use this class with the following statement	//
	// using HealthGUIManager.Instance.[YOUR CODE]	//
	//////////////////////////////////////////////////
	
	private static HealthGUIManager instance;
	public static HealthGUIManager Instance { get { return instance;} }
	
	void Awake ()
	{			
		instance = this;
	}
	//////////////////////////////////////////////////
	[Header("Elements")]
	public Transform playerHpPivot;
	public Transform villainHpPivot;
	public GameObject playerHealth;
	public GameObject villainHealth;
	/// <summary>
	/// Index 0 is the player's full icon, 1 the opponent's full icon and 2 the empty icon used for
	/// lost points.
	/// </summary>
	public Sprite[] healthPointSprites;
	/// <summary>
	/// Hits counted since the last reset; the n-th hit empties the n-th icon from the right end of
	/// the row.
	/// </summary>
	int playerSubtractIndex = 0;
	int villainSubtractIndex = 0;

	[Header("Sprite Settings")]
	public Vector2 healthSize = new Vector2 (35,35);
	public float healthPopFactor = 5;
	public float healthPopSpeed = 3.5f;

	public void DoUpdate()
	{
		HealthPositionHandler();   
	}

	public void HealthReset()
	{
		// The opponent's count survives a reset while it still has health, so hits after the next
		// setup keep emptying from where earlier ones stopped.
		if(LevelManager.Instance.OpponentHealth <= 0)
			villainSubtractIndex = 0;

		playerSubtractIndex = 0;
		ClearHealth(playerHealth);
		ClearHealth(villainHealth);
	}
	
	public void GUISubtractPlayerHealth()
	{
		playerSubtractIndex ++;
		SubtractHealth(playerHealth,playerSubtractIndex);
	}
	
	public void GUISubtractOpponentHealth()
	{
		villainSubtractIndex ++;
		SubtractHealth(villainHealth,villainSubtractIndex);
	}

	public void GUISetupHealth(float delay = 1)
	{
		StartCoroutine(IEGUISetupHealth(delay));
	}

	IEnumerator IEGUISetupHealth(float delay)
	{
		yield return new WaitForSeconds(delay);
		SetupHealth(playerHealth,LevelManager.Instance.playerStartHealth,LevelManager.Instance.PlayerHealth,healthPointSprites[0]);
		SetupHealth(villainHealth,LevelManager.Instance.opponentStartHealth,LevelManager.Instance.OpponentHealth,healthPointSprites[1]);
	}

	void HealthPositionHandler()
	{
		if(playerHpPivot == null)
			return;
		
		// Lerping by deltaTime*15 eases the pivot toward the car, closing about a quarter of the
		// gap per frame at 60 fps. The player row follows only x, the opponent row x and z.
		Vector3 pos = playerHpPivot.transform.position;
		pos.x = LevelManager.Instance.playerCar.carTransform.position.x;
		playerHpPivot.transform.position = Vector3.Lerp(playerHpPivot.transform.position,pos,Time.deltaTime * 15);
		
		Vector3 pos2 = villainHpPivot.transform.position;
		pos2.x = LevelManager.Instance.villainCar.carTransform.position.x;
		pos2.z = LevelManager.Instance.villainCar.carTransform.position.z;
		villainHpPivot.transform.position = Vector3.Lerp(villainHpPivot.transform.position,pos2,Time.deltaTime * 15);
	}
	
	void ClearHealth(GameObject character)
	{
		character.SetActive(false);
		
		Transform pivot = character.transform.GetChild(0);
		
		if(pivot.childCount != 0)
		{
			for(int i = 0; i < pivot.childCount; i++)
			{
				// Zero scale hides every icon until the reveal pops it back in.
				pivot.GetChild(i).transform.localScale = Vector3.zero;
			}
		}
	}
	
	void SetupHealth(GameObject character,int maxHealth, int currentHealth, Sprite hpSprite)
	{
		character.SetActive(true);
		float healthPosition = 0;
		
		// Icons are built only when the row is empty; later setups reuse the first maxHealth
		// children, which must already exist.
		if(character.transform.GetChild(0).childCount == 0)
		{
			for(int i = 0; i < maxHealth; i++)
			{
				GameObject go = new GameObject(character.name + "_" + (i + 1));
				// SetParent keeps world position, so the icon starts at the row's local origin
				// before being shifted right by one icon width per index.
				go.transform.position = character.transform.GetChild(0).position;
				go.transform.SetParent(character.transform.GetChild(0).transform);
				go.transform.localPosition += new Vector3(healthPosition,0,0);
				go.transform.localScale = Vector3.zero;
				go.transform.localRotation = Quaternion.Euler(Vector3.zero);
				go.AddComponent<UnityEngine.UI.Image>();
				go.GetComponent<RectTransform>().sizeDelta = healthSize;
				healthPosition += healthSize.x;
				UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
				if(i < currentHealth)
				{
					image.sprite = hpSprite;
				}
				else
				{
					image.sprite = healthPointSprites[2];
				}
				
				if(i + 1  == maxHealth)
				{
					// After the last icon the row shifts left to centre it: three 35-wide icons
					// give healthPosition 105, so the shift is 52.5 - 17.5 = 35, scaled by the
					// row's x scale.
					character.transform.GetChild(0).localPosition -=  new Vector3((healthPosition * 0.5f) - healthSize.x/2,0,0) * character.transform.GetChild(0).transform.localScale.x;
				}	
			}
		}
		else
		{
			
			for(int i = 0; i < maxHealth; i++)
			{
				GameObject go = character.transform.GetChild(0).GetChild(i).gameObject;
				
				UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
				if(i < currentHealth)
				{
					image.sprite = hpSprite;
				}
				else
				{
					image.sprite = healthPointSprites[2];
				}
			}
		}
		StartCoroutine(PopRevealHealth(character));
	}
	
	IEnumerator PopRevealHealth(GameObject character)
	{
		if(character.transform.GetChild(0).childCount != 0)
		{
			for(int i = 0; i < character.transform.GetChild(0).childCount; i++)
			{
				if(character.transform.GetChild(0).GetChild(i))
				{
					float t = 0;
					while(t < 1)
					{
						t += Time.deltaTime * healthPopSpeed;
						// With healthPopFactor 5 the scale is 5t - 4t², peaking near 1.56 at t =
						// 0.625 and settling at 1; Lerp clamps t, so the last frame lands exactly
						// on 1.
						Vector3 targetScale = Vector3.Lerp(Vector3.zero,Vector3.Lerp(Vector3.one * healthPopFactor,Vector3.one,t),t);
						character.transform.GetChild(0).GetChild(i).localScale = targetScale;
						yield return null;
					}
					AudioController.Instance.PlayAudio(SfxCategory.UI, 3);
				}
			}
		}
	}
	
	void SubtractHealth(GameObject character, int subtractIndex)
	{
		int childCount = character.transform.GetChild (0).childCount;
        // Counters are incremented before this call, so subtractIndex is at least 1: with 5 icons
        // the first hit targets child 4, and a sixth hit gives -1 and does nothing.
        if(childCount - subtractIndex >= 0)
        {
			GameObject hp = character.transform.GetChild (0).GetChild (childCount - subtractIndex).gameObject;

			if(hp && this != null)            
				StartCoroutine(IESubtractHealth(hp));
        }
	}
	IEnumerator IESubtractHealth(GameObject hp)
	{
		float t = 0;
		Vector3 startScale = hp.transform.localScale;
		while(t < 1)
		{
			t += Time.deltaTime * healthPopSpeed;
			// The scale swells away from startScale and returns to it as t reaches 1; only then is
			// the sprite swapped to the empty icon.
			Vector3 newScale = Vector3.Lerp(startScale,Vector3.Lerp(Vector3.one * healthPopFactor,startScale,t),t);
			if(hp)
			{
				hp.transform.localScale = newScale;
			}
			yield return null;
		}
		if(hp)
		{
			hp.GetComponent<UnityEngine.UI.Image>().sprite = healthPointSprites[2];
		}
	}
}
