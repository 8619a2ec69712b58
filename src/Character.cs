/*
 * Holds a driver character's settings and animates its car flames. Each frame, Update calls
 * CarFlamesHandler, which either forces every flame's scale to zero or, when movement is enabled
 * and updateFlames is set, starts a ScaleCarFlames coroutine. updateFlames is cleared when that
 * coroutine starts and set again when it ends, by Init, or by pressing right Control, so it gates
 * when the next grow cycle can begin. Props can be shown, hidden or cloned at the car's throw
 * origin, and the unlock state is pushed to a MaterialSwapper for material and lock-icon feedback.
 */
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour {

    [Header("Character Settings")]
    public CharacterHost characterHost;
    public CharacterName characterName;
    public CharacterType characterType;

    public AttackOrigin attackOriginPos = AttackOrigin.rightHand;
    public GameObject[] characterProps;
    public GameObject[] carFlames;

    /// <summary>
    /// Defaults to Unlocked. It takes effect visually only when UpdateMaterials copies it to the
    /// MaterialSwapper.
    /// </summary>
    private ElementState unlockState = ElementState.Unlocked;

    public Animator characterAnim;

    #region flag system to set entrie flame game object to active or inactive based on driving vehicle
    [Header("Flames Settings")]
    public bool enableFlameMovement = true;
    public bool carFlamesActive = true;
    public bool enableFlamesRotation = true;
    [Range(0, 3)]
    private bool updateFlames = true;
    #endregion

    private float normalizedSpeed;
    public enum RotationAxis { Forward, Up }

    #region attack variables
    [Header("Stunt Settings")]
    [Range(0, 20)]
    public float stuntBaseHeight = 10.0f;
    [Range(0, 2)]
    public float stunt1YMulti = 1.1f;
    [Range(0, 2)]
    public float stunt2YMulti = 1.175f;
    [Range(0, 2)]
    public float stunt3YMulti = 1.235f;

    [Header("(Heroes ONLY) Stunt Y-Velocity")]
    [Range(0, 5)]
    public float stunt1Delay = 0.0f;
    [Range(0, 5)]
    public float stunt2Delay = 0.0f;
    [Range(0, 5)]
    public float stunt3Delay = 0.0f;
    #endregion

    //rotate around forward axis or up axis
    public RotationAxis rotationAxis;

    public ElementState UnlockState
    {
        get { return unlockState; }
        set { unlockState = value; }
    }

    public float NormalizedSpeed
	{
		set{
			normalizedSpeed = value;
		}
		get{
			return normalizedSpeed; 
		}
	}

	void Update()
	{
    
        CarFlamesHandler();

        // Re-arms the flag, so the next frame's CarFlamesHandler starts another grow cycle.
        if (Input.GetKeyDown(KeyCode.RightControl))
        {
            updateFlames = true;
        }
	}

    public void Init()
    {
        updateFlames = true;
    }
    

    #region public functions
    public void SetProp(bool visible)
    {
        for (int i = 0; i < characterProps.Length; i++)
        {
            if (characterProps[i] && characterProps[i].GetComponent<Renderer>() != null)
            {
                characterProps[i].GetComponent<Renderer>().enabled = visible;
            }
        }
    }

    /// <summary>
    /// propID must be a valid index into characterProps; the index is not range-checked.
    /// </summary>
    public void SetProp(bool visible, int propID)
    {
        if (characterProps[propID] && characterProps[propID].GetComponent<Renderer>() != null)
        {
            characterProps[propID].GetComponent<Renderer>().enabled = visible;
        }
    }

    public void ThrowProp(int propID)
    {
        if (characterProps[propID])
        {
            // A Hero host uses the player car's throw origin, and any other host uses the villain
            // car's. The clone is parented there and activated explicitly.
            Transform throwOrigin = (int)characterHost == (int)CharacterHost.Hero ? LevelManager.Instance.playerCar.throwOrigin : LevelManager.Instance.villainCar.throwOrigin;
            GameObject prop = Instantiate(characterProps[propID], throwOrigin.position, throwOrigin.rotation) as GameObject;
            prop.transform.SetParent(throwOrigin);
            prop.SetActive(true);
        }
    }    
    #endregion

    #region for flag setter method handles the flames rotation
    private void CarFlamesHandler()
    {
        if (carFlames.Length == 0)
        {
            return;
        }

        // With flames switched off, their scales are forced to zero every frame, not just once.
        if (carFlamesActive == false)
        {
            for (int i = 0; i < carFlames.Length; i++)
            {
                if (carFlames[i] != null)
                {
                    carFlames[i].transform.localScale = Vector3.zero;
                }
            }
        }
        else
        {
            if (enableFlameMovement == true && updateFlames == true)
            {
                updateFlames = false;

                StartCoroutine(ScaleCarFlames());
            }
        }
    }

    IEnumerator ScaleCarFlames()
    {
        for (int i = 0; i < carFlames.Length; i++)
        {
            if (carFlames[i] != null)
            {
                carFlames[i].transform.localScale = Vector3.zero;
            }
        }

        float t = 0.0f;

        //use random Speed in Game
        if (GameManager.Instance.CurrentAppState == AppState.Game)
        {
            // In the Game state, this random value from 0.5 to 0.75 replaces any speed set through
            // NormalizedSpeed. In other states, the last assigned value is used.
            normalizedSpeed = Random.Range(0.5f, 0.75f);
        }

        // The int overload returns a whole number from 8 to 14. At a speed of 10, t reaches 1 in
        // about a tenth of a second.
        float scaleSpeed = Random.Range(8, 15);
        float scaleValue = Random.Range(1.3f, 1.6f);

        while (t < 1.0f)
        {
            t += Time.deltaTime * scaleSpeed;
            // Lerp clamps t at 1, so the final scale is scaleValue × normalizedSpeed. For example,
            // 1.5 × 0.6 gives a uniform scale of 0.9.
            Vector3 newScale = Vector3.Lerp(Vector3.zero, new Vector3(scaleValue, scaleValue, scaleValue), t);

            newScale = newScale * normalizedSpeed;

            for (int i = 0; i < carFlames.Length; i++)
            {
                if (carFlames[i] != null)
                {
                    carFlames[i].transform.localScale = newScale;
                }
            }

            yield return null;
        }

        //allow update instruction when entire animation done
        updateFlames = true;
    }
    #endregion

    /// <summary>
    /// Returns the transform's forward or up vector, depending on rotationAxis.
    /// </summary>
    private Vector3 GetRotationAxis(Transform t)
    {
        if (rotationAxis == RotationAxis.Forward)
        {
            return t.forward;
        }
        else
        {
            return t.up;
        }

    }

    public void UpdateMaterials()
    {
        MaterialSwapper ms = GetComponent<MaterialSwapper>();

        if(ms)
        {
            ms.state = unlockState;

            ms.UpdateMaterials();
        }
    }

    public void FlashLock()
    {
        MaterialSwapper ms = GetComponent<MaterialSwapper>();

        if (ms)
        {
            // Scales the lock icon to 1.15 times its size over 0.5 seconds, with back ping-pong
            // easing, so it pulses and settles back.
            GoTween scaleTween = Go.to(ms.lockObj.transform, 0.5f, new GoTweenConfig().scale(ms.lockObj.transform.localScale * 1.15f, false).setEaseType(GoEaseType.BackPingPong));
        }
    }

}
