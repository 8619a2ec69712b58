using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the attack button: press animation, ammo use, cooldown fill, show/hide slide and a colour
/// flash during CL2.
/// </summary>
public class AttackButtonGUI : MonoBehaviour
{
    [Header("Attack Button Settings")]
    public GameObject buttonContainer;          //! The parent container of the entire attack button GUI elements.
    public Button attackGUIButton;              //! Reference to the attack button itself.
    public Transform attackButton;              //! The transform of the mesh that will move when pressed.
    public Image ammoIconImage;                 //! The ammo icon image that sits on top of the button.
    public Image cooldownImage;                 //! The cooldown indicator image that sits on top of the button.
    /// <summary>
    /// Indexed by character in SetupAttackButtonIcon, so the order must match that switch.
    /// </summary>
    public Sprite[] ammoSprites = new Sprite[6];//! Contains ammo icons for characters.

    [Header("Animation Settings")]
    [Range(0f, 10f)]
    public float attackCooldown = 2.0f;         //! Determines how long the cooldown should be.
    [Range(0f, 25f)]
    public float showHideSpeed = 5.0f;          //! How fast the show/hide coroutine will animate.
    [Range(0f, 500f)]
    public float yHideAmount = 150.0f;          //! How far below the screen to move the button container off-screen.
    public float buttonPressDepth = 0.25f;      //! How deep to press the mesh in.
    public float buttonPressSpeed = 2.0f;       //! How fast the button press animation is.
    public AnimationCurve showHideCurve;        //! Animation curve that drives the show/hide coroutine.
    public AnimationCurve buttonPressCurve;     //! Animation curve that drives the button press animation.
    /// <summary>
    /// IEButtonFlash reads indices 2 and 3 as well, so this array needs at least four colours
    /// despite its default size of two.
    /// </summary>
    public Color[] buttonColors = new Color[2]; //! Colors that the mesh will change to when the button is clicked.
    public AnimationCurve buttonFlashCurve;     //! Animation curve that drives the buttons flash to indicate the player has ammo to fire.
    public float flashSpeed = 1.5f;             //! How fast the button flash is.

    Coroutine flashRoutine;                     //! Controls the button flash during the cinematic before showdown.
    bool cooldownActive;                        //! Whether the cooldown of the attack button is currently active.

    void Awake()
    {
        attackGUIButton.onClick.AddListener(() => OnClick());
        // Starts hidden below the screen so the first SetActive(true) slides it up from
        // -yHideAmount.
        buttonContainer.transform.localPosition = new Vector2(buttonContainer.transform.localPosition.x, -yHideAmount);
        attackButton.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = buttonColors[1];
        ammoIconImage.color = buttonColors[1];
    }

    void Start()
    {
        LevelManager.Instance.RegisterOnCL2Enter(StartFlashing);
        LevelManager.Instance.RegisterOnCL2Exit(StopFlashing);
    }

    void StartFlashing()
    {
        // Each call starts a new coroutine and keeps only the latest handle, so a second CL2 enter
        // leaves the earlier flash running.
        flashRoutine = StartCoroutine(IEButtonFlash());
    }

    void StopFlashing()
    {
        // StopCoroutine with a null handle is reached if CL2 exit fires before any enter.
        StopCoroutine(flashRoutine);
    }

    void OnDestroy()
    {
        LevelManager.Instance.UnRegisterOnCL2Enter(StartFlashing);
        LevelManager.Instance.UnRegisterOnCL2Exit(StopFlashing);
    }

    public void Update()
    {
        // Space acts as the button only in showdown; the on-screen button relies on its
        // interactable state instead.
        if (Input.GetKeyDown(KeyCode.Space) && LevelManager.Instance.gameState == GameState.Showdown)
        {
            OnClick();
        }
    }

    void OnClick()
    {
        // Presses during cooldown are ignored entirely, including the press animation.
        if (!cooldownActive)
        {

            // The press animation plays even with no ammo, so an empty press still gives feedback.
            StartCoroutine(ButtonMovementHandler());

            if (LevelManager.Instance.AmmoCount > 0)
            {
                attackButton.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = buttonColors[0];
                LevelManager.Instance.playerCar.animationManager.TriggerForwardAttack();
                // Both the level's ammo and the GUI counter are decremented so the displayed count
                // stays in step.
                LevelManager.Instance.AmmoCount--;
                UIPickupManager.Instance.GuiAmmoCount--;
                StartCoroutine(CoolDownHandler());

                AudioController.Instance.PlayAudio(SfxCategory.UI, 5);

                // Check if it's the last shot
                if (LevelManager.Instance.AmmoCount <= 0)
                {
                    // Transition to Chase
                    StartCoroutine(TransitionToChase());
                }
            }
            else
            {
                attackButton.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = buttonColors[0];
                StartCoroutine(EmptyPressHandler());
            }
        }
    }

    //! Coroutine that raises the mesh after an empty press, which starts no cooldown.
    IEnumerator EmptyPressHandler()
    {
        // Presses wait until the mesh is back up, so they cannot stack and sink it further.
        cooldownActive = true;
        yield return new WaitForSeconds(1f / buttonPressSpeed);
        attackButton.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = buttonColors[1];
        yield return StartCoroutine(Go.to(attackButton, 0.25f, new GoTweenConfig().localPosition(new Vector3(0, buttonPressDepth, 0), true).setEaseType(GoEaseType.BounceOut)).waitForCompletion());
        cooldownActive = false;
    }

    //! Coroutine that transitions the level from showdown to chase.
    IEnumerator TransitionToChase()
    {
        // The two-second wait lets the final attack animation and sound play before the
        // transition.
        yield return new WaitForSeconds(2.0f);
        LevelManager.Instance.PrepareTransition(TransitionType.ShowdownToChase);
    }

    //! Coroutine that animations the mesh of the button.
    IEnumerator ButtonMovementHandler()
    {
        float t = 0f;
        Vector3 buttonPos = attackButton.localPosition;
        while (t < 1f)
        {
            t += Time.deltaTime * buttonPressSpeed;
            // Moves down by buttonPressDepth from where the press started; CoolDownHandler, or
            // EmptyPressHandler after an empty press, raises it back by the same amount.
            Vector3 targetPos = Vector3.Lerp(buttonPos, buttonPos - new Vector3(0, buttonPressDepth, 0), buttonPressCurve.Evaluate(t));
            attackButton.localPosition = targetPos;
            yield return null;
        }
    }

    //! Coroutine that controls the cooldown timer of the button.
    IEnumerator CoolDownHandler()
    {
        // Marks the cooldown and disables the button for attackCooldown seconds while the fill
        // drains.
        AudioController.Instance.PlayAudio(SfxCategory.UI, 6);
        cooldownActive = true;
        attackGUIButton.interactable = false;
        float t = 0f;
        while (t < attackCooldown)
        {
            t += Time.deltaTime;
            // Fill runs from 1 to 0; with a 2 s cooldown it is 0.5 after 1 s.
            cooldownImage.fillAmount = Utilities.Remap(t, 0f, attackCooldown, 1f, 0f);
            yield return null;
        }
        attackButton.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = buttonColors[1];
        Vector3 buttonPos = attackButton.localPosition;
        // Restores the pressed depth with a quarter-second bounce so the mesh returns to its rest
        // height.
        Go.to(attackButton, 0.25f, new GoTweenConfig().localPosition(buttonPos + new Vector3(0, buttonPressDepth, 0)).setEaseType(GoEaseType.BounceOut));
        attackGUIButton.interactable = true;
        cooldownActive = false;
    }

    //! Called to show/hide the GUI.
    public void SetActive(bool active, bool instant = false)
    {
        // Interactable is set right away, so a hiding button cannot be pressed while it slides
        // out.
        attackGUIButton.interactable = active;
        if (instant)
        {
            buttonContainer.SetActive(active);
        }
        else
        {
            StartCoroutine(IESetActive(active));
        }
    }

    //! Coroutine that shows/hides the GUI.
    IEnumerator IESetActive(bool active)
    {
        if (active)
        {
            buttonContainer.SetActive(true);
            AudioController.Instance.PlayAudio(SfxCategory.UI, 4);
        }

        float t = 0f;

        float y = active ? 0f : -yHideAmount;
        Vector2 currentPos = buttonContainer.transform.localPosition;
        // The control point overshoots by yHideAmount past the target: with 150 it is 150 when
        // showing and -300 when hiding.
        Vector2 controlPoint = new Vector2(currentPos.x, y == 0 ? y + yHideAmount : y - yHideAmount);
        Vector2 endPos = new Vector2(currentPos.x, y);

        while (t < 1)
        {
            t += Time.deltaTime * showHideSpeed;
            // The inner lerp moves from the control point to the end, and the outer lerp blends in
            // from the start position, giving a curved overshoot.
            Vector2 targetPos = Vector2.Lerp(currentPos, Vector2.Lerp(controlPoint, endPos, t), showHideCurve.Evaluate(t));

            buttonContainer.transform.localPosition = targetPos;
            yield return null;
        }

        if (!active)
        {
            // Disabled only after the slide finishes so the hide animation stays visible.
            buttonContainer.SetActive(false);
        }
    }


    //! Timed coroutine that flashes the attack button to indicate the player can attack.
    IEnumerator IEButtonFlash()
    {
        while (true) // Runs until stopped on CL2 exit.
        {
            float t = 0f;
            // Colours are chosen once per pulse, so a cooldown change takes effect on the next
            // cycle.
            Color fromColor = cooldownActive ? buttonColors[0] : buttonColors[2];
            Color targetColor = cooldownActive ? buttonColors[1] : buttonColors[3];
            while (t < 1f)
            {
                t += Time.deltaTime * flashSpeed;
                Color newColor = Color.Lerp(fromColor, targetColor, buttonFlashCurve.Evaluate(t));
                attackButton.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = newColor;
                ammoIconImage.color = newColor;
                yield return null;
            }
            t = 0f;
            yield return null;
        }
    }

    //! Sets the ammo icon for the player's current character.
    public void SetupAttackButtonIcon()
    {
        // Characters without an entry get no ammo sprite.
        switch (LevelManager.Instance.playerCar.characterManager.CurrentCharacter.characterName)
        {
            case CharacterName.Batman:
                ammoIconImage.sprite = ammoSprites[0];
                break;
            case CharacterName.Robin:
                ammoIconImage.sprite = ammoSprites[1];
                break;
            case CharacterName.TheFlash:
                ammoIconImage.sprite = ammoSprites[2];
                break;
            case CharacterName.Bane:
                ammoIconImage.sprite = ammoSprites[3];
                break;
            case CharacterName.Catwoman:
                ammoIconImage.sprite = ammoSprites[4];
                break;
            case CharacterName.CptCold:
                ammoIconImage.sprite = ammoSprites[5];
                break;
            default:
                ammoIconImage.sprite = null;
                break;
        }
    }

}
