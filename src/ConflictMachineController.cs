/*
 * Runs the lair's conflict-building activity: after a pick between DIY and Randomize, the player
 * picks an opponent, a location and a conflict type, one element manager per step, and the choices
 * are written to ConflictManager before the loading scene is loaded. Show starts the PrepareShow
 * coroutine, which plays the intro, waits for a build-method button and then builds the managers.
 * In DIY the scrollable panel drives scrolling and OnPressContinue; in Randomize,
 * PrepareRandomizedGame calls the same OnPressContinue after each automatic spin. currentIndex is
 * the shared step counter read by Update, the back button and OnPressContinue, and
 * activeConflictObject holds the copies placed on the hover plate so back can undo them. The last
 * confirm runs PrepareStartGame and then StartGame, while a back at the first step runs
 * PrepareHide instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConflictMachineController : LairActivityController
{
    [SerializeField]
    private ConflictMachineElementManager elementManagerPrefab;
    [SerializeField]
    private Transform elementGroup;
    [SerializeField]
    private  Transform elementParent;
    [SerializeField]
    private  Transform elementParent2;
    [SerializeField]
    private GameObject particles;

    [SerializeField]
    private UILairScrollablePanelController scrollablePanel;

    /// <summary>
    /// One manager per entry of conflictElementTypes, in the same order; created in
    /// CreateElementManagers and null until the first build-method pick.
    /// </summary>
    private ConflictMachineElementManager[] elementManagers;
    private CharacterName selectedCharacter;
    /// <summary>
    /// Opponent type first, then LocationType and ConflictType; this order fixes which step each
    /// manager is and matches the three indices PrepareRandomizedGame walks.
    /// </summary>
    private Type[] conflictElementTypes;
    /// <summary>
    /// Step being edited; only SetElementManagerIndex writes it, and it can become -1 when back is
    /// pressed at the first step.
    /// </summary>
    private int currentIndex;

    [SerializeField]
    private AnimationCurve onPressAniCurve;

    [SerializeField]
    private Image backButtonImage;
    [SerializeField]
    private Image backButtonBorder;
    [SerializeField]
    private Sprite backButtonSpriteGoBack;
    [SerializeField]
    private Sprite backButtonSpriteExit;

    public UILairButtonController backButtonController;

    [SerializeField]
    private Transform conflictBuildingHoverPlate;
	
	[SerializeField]
    private Transform launchButton;
	
	[SerializeField]
    private Transform launchButtonTransform;
	
	[SerializeField]
    private Image blackScreenFilter;
	
	#region Material Flickering

    [Header("Material flickering")]
    [SerializeField]
    private Material[] materialHoloFlickering;

    /// <summary>
    /// New alpha values per second while flickering; Update waits 1/flickeringHz seconds between
    /// changes.
    /// </summary>
    public float flickeringHz;
    public float flickeringMinAlpha;
    public float flickeringMaxAlpha;

    private float nextFlickerTime = 0;
    private bool isFlickering = false;

    #endregion Material Flickering

    #region Build Methods

    [Header("Build Method Buttons")]
    [SerializeField]
    private Transform buildMethodsTransform;
    [SerializeField]
    private GameObject buildActionsObj;
    [SerializeField]
    private GameObject buildMethodObjDIY;
    [SerializeField]
    private GameObject buildMethodObjRandomize;

    public UILairButtonController buttonBuildMethodDIY;
    public UILairButtonController buttonBuildMethodRandomize;
    /// <summary>
    /// None until a build-method button is pressed; PrepareShow polls it each frame, and the back
    /// and launch code branch on it.
    /// </summary>
    public BuildMethod buildMethod;
    public AnimationCurve aiScrollCurve;
    /// <summary>
    /// Set by the build-method buttons and passed to MMFlurry.EnteringGame in StartGame.
    /// </summary>
    bool randomMission = false;
    #endregion  Build Methods

    #region ConflictObject

    /// <summary>
    /// Placed copies in placement order, used as a stack: OnPressBack destroys the newest,
    /// StartGame destroys all of them.
    /// </summary>
    private List<GameObject> activeConflictObject = new List<GameObject>();

    #endregion  ConflictObject

    /// <summary>
    /// Button handler: sets the method PrepareShow is waiting for and pops the button 0.5 larger on
    /// each axis.
    /// </summary>
    public void OnButtonPressRandomize()
    {
        this.randomMission = true;
        AudioController.Instance.PlayAudio(SfxCategory.UI, 8);
        buildMethod = BuildMethod.Randomize;
        Go.to(buildMethodObjRandomize.transform, 0.25f, new GoTweenConfig().scale(buildMethodObjRandomize.transform.localScale + new Vector3(0.5f, 0.5f, 0.5f), false).setIterations(1).setEaseType(GoEaseType.BackIn));
    }

    /// <summary>
    /// Same as the Randomize handler but picks DIY, which later lets the panel take input.
    /// </summary>
    public void OnButtonPressDIY()
    {
        this.randomMission = false;
        AudioController.Instance.PlayAudio(SfxCategory.UI, 8);
        buildMethod = BuildMethod.DIY;
        Go.to(buildMethodObjDIY.transform, 0.25f, new GoTweenConfig().scale(buildMethodObjDIY.transform.localScale + new Vector3(0.5f, 0.5f, 0.5f), false).setIterations(1).setEaseType(GoEaseType.BackIn));
    }

    public override void Show(LairSceneController sceneController, LairStageController stageController)
    {
        base.Show(sceneController, stageController);

        StartCoroutine("PrepareShow");
    }

    /// <summary>
    /// Intro and setup sequence: about 3.5 s of timed animation and sound, then the build-method
    /// buttons appear and the coroutine idles until one is pressed, after which the managers are
    /// rebuilt for the chosen method.
    /// </summary>
    private IEnumerator PrepareShow()
    {
        //---| Initial values |---//
        //--------------------------------------------//

        buildActionsObj.SetActive(false);
        buildMethod = BuildMethod.None;
        // Added on every show; PrepareHide, PrepareRandomizedGame and PrepareStartGame each remove
        // it again before the activity ends.
        backButtonController.OnClick += OnPressBack;
        backButtonController.isInteractable = true;
        // Below step 1 the back button shows the exit sprite at scale 1 with its border; later
        // steps show the go-back sprite at 2.5 times without a border. SetElementManagerIndex
        // repeats this rule.
        backButtonImage.sprite = currentIndex < 1 ? backButtonSpriteExit : backButtonSpriteGoBack;
        backButtonImage.transform.localScale = currentIndex < 1 ? Vector3.one : Vector3.one * 2.5f;
        backButtonBorder.enabled = currentIndex < 1;

        // The panel takes no input until DIY has been chosen, which also keeps Update from
        // scrolling or flickering.
        scrollablePanel.isInteractable = false;
        scrollablePanel.GetComponent<Image>().raycastTarget = false;
        //--------------------------------------------//
        //----------| Wait for animation |------------//
        var vehicleAnimator = LairStageManager.Instance.vehicle.lairAnimationManager;
        vehicleAnimator.TriggerAnimation(LairAnimationManager.LairAnimationType.CreateConflict);

        //--------------------------------------------//

        yield return new WaitForSeconds(1f);
        this.particles.SetActive(true);
		
		yield return new WaitForSeconds(1f);
		AudioController.Instance.PlayAudio(SfxCategory.Lair, 30);

		yield return new WaitForSeconds(0.5f);

        //---| Setup |---//
        //--------------------------------------------//
        backButtonController.Show();
        Go.to(elementParent2, 0.5f, new GoTweenConfig().scale(Vector3.one, false).setEaseType(GoEaseType.BounceInOut));

        isFlickering = true;

        buildActionsObj.SetActive(true);
        buttonBuildMethodRandomize.OnClick += OnButtonPressRandomize;
        buttonBuildMethodRandomize.isInteractable = true;
        buttonBuildMethodDIY.OnClick += OnButtonPressDIY;
        buttonBuildMethodDIY.isInteractable = true;

        yield return new WaitForSeconds(1f);
        AudioController.Instance.PlayAudio(SfxCategory.Lair, 2);
		AudioController.Instance.PlayAudio(SfxCategory.Lair, 6);
		// Lair clip 4 keeps playing until PrepareHide or StartGame stops it.
		AudioController.Instance.PlayAudio(SfxCategory.Lair, 4);

        //--------------------------------------------//

        Go.to(buildMethodsTransform, 0.5f, new GoTweenConfig().scale(Vector3.one, false).setEaseType(GoEaseType.BounceInOut));

        // Polled once per frame until one of the two button handlers sets a method.
        while (buildMethod == BuildMethod.None)
        {
            yield return null;
        }

        // Both handlers come off right after the pick, so a second press cannot change the method
        // mid-build.
        buttonBuildMethodRandomize.OnClick -= OnButtonPressRandomize;
        buttonBuildMethodRandomize.isInteractable = false;
        buttonBuildMethodDIY.OnClick -= OnButtonPressDIY;
        buttonBuildMethodDIY.isInteractable = false;

        yield return new WaitForSeconds(0.5f);

        // Scaling to (0,1,0) collapses the buttons on x and z.
        Go.to(buildMethodsTransform, 0.5f, new GoTweenConfig().scale(new Vector3(0f, 1f, 0f), false).setEaseType(GoEaseType.BounceOut));

        AudioController.Instance.PlayAudio(SfxCategory.Lair, 5);

        yield return new WaitForSeconds(1f);
        buildActionsObj.SetActive(false);
        Go.killAllTweensWithTarget(buildMethodsTransform);

        // Endless ping-pong bob of 0.15 upward; only killAllTweensWithTarget in PrepareHide or
        // PrepareStartGame stops it.
        Go.to(this.elementGroup, 3f, new GoTweenConfig().localPosition(Vector3.up * 0.15f, false).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineInOut));
        Go.to(elementGroup, 0.5f, new GoTweenConfig().scale(Vector3.one, false).setEaseType(GoEaseType.BounceInOut));
        AudioController.Instance.PlayAudio(SfxCategory.Lair, 6);
        // Old managers are removed before new ones are made, so a reopened machine starts from the
        // first step with fresh selections.
        ClearElementManagers();

        CreateElementManagers();
        SetElementManagerIndex(0);
        // DIY routes panel press to OnPressContinue and release to OnRelease; input is enabled
        // half a second later.
        if (buildMethod == BuildMethod.DIY)
        {
            this.scrollablePanel.OnRelease += this.OnRelease;
            this.scrollablePanel.OnPress += this.OnPressContinue;
            yield return new WaitForSeconds(0.5f);
            scrollablePanel.isInteractable = true;
            this.scrollablePanel.GetComponent<Image>().raycastTarget = true;
        }
        else if (buildMethod == BuildMethod.Randomize)
        {
            scrollablePanel.isInteractable = false;
            this.scrollablePanel.GetComponent<Image>().raycastTarget = false;
            // Randomize keeps the panel off and lets the coroutine pick and confirm all three
            // steps.
            StartCoroutine(PrepareRandomizedGame());
        }
    }

    public override void Hide()
    {
		// Removing handlers that were never added, as in Randomize mode, leaves the events
		// unchanged.
		this.scrollablePanel.OnRelease -= this.OnRelease;
        this.scrollablePanel.OnPress -= this.OnPressContinue;
        base.Hide();
    }

    /// <summary>
    /// Confirms the shown element of the current step. A locked element only plays a rejection
    /// sound and jolts both element parents, and index 0 is ignored; otherwise a copy of the
    /// element's mesh is placed on the hover plate and the step advances, or at the last step the
    /// launch sequence starts.
    /// </summary>
    public void OnPressContinue()
    {
        if (!elementManagers[currentIndex].GetActiveElement().isUnlocked)
        {
            if (elementManagers[currentIndex].GetActiveElement().conflictName == "Park")
            {
                AudioController.Instance.PlayAudio(SfxCategory.Lair, 26);
            }
            else
            {
                AudioController.Instance.PlayAudio(SfxCategory.UI, 9);    
            }
    
            // Both parents tween toward elementGroup's local position with one ping-pong iteration
            // as the locked feedback.
            Go.to(this.elementParent, 0.25f, new GoTweenConfig().localPosition(elementGroup.localPosition, false).setIterations(1, GoLoopType.PingPong).setEaseType(GoEaseType.BackIn));
            Go.to(this.elementParent2, 0.25f, new GoTweenConfig().localPosition(elementGroup.localPosition, false).setIterations(1, GoLoopType.PingPong).setEaseType(GoEaseType.BackIn));
            return;
        }

        // conflictIndex 0 gets no mesh in ConflictMachineElementController, so it cannot be
        // confirmed.
        if (elementManagers[currentIndex].GetActiveElement().conflictIndex == 0)
        {
            return;
        }

        // GetMesh(2) is tested through Unity's object-to-bool conversion; without a mesh the step
        // still advances but nothing is placed.
        if (this.elementManagers[currentIndex].GetActiveElement().conflictElement.GetMesh(2))
        {
            var activeElement = this.elementManagers[currentIndex].GetActiveElement();
            var objectTobeInstitate = activeElement.conflictElement.GetMesh(2);


            // The copy takes the template's world position and rotation, starts at the parent
            // scale and pops 0.25 larger along onPressAniCurve.
            var finalObject = Instantiate(objectTobeInstitate,objectTobeInstitate.transform.position, objectTobeInstitate.transform.rotation) as GameObject;
            finalObject.SetActive(true);

            
            finalObject.transform.localScale = elementManagers[currentIndex]
                .GetActiveElement()
                .conflictElement
                .GetParentScale();

            Go.to(finalObject.transform, 0.5f, new GoTweenConfig().scale(elementManagers[currentIndex].GetActiveElement().conflictElement.GetParentScale() + new Vector3(0.25f, 0.25f, 0.25f), false).setIterations(1).setEaseType(GoEaseType.AnimationCurve).setEaseCurve(onPressAniCurve));


            activeConflictObject.Add(finalObject);
            // SetParent keeps the world pose by default, so the copy stays where it spawned but
            // now hangs under the hover plate.
            finalObject.transform.SetParent(conflictBuildingHoverPlate.transform);
        }
		
		// With three managers, index 2 is the last: confirming it launches instead of advancing.
		if(currentIndex >= this.elementManagers.Length - 1)
		{
			AudioController.Instance.PlayAudio(SfxCategory.Lair, 8);
			StartCoroutine(PrepareStartGame(buildMethod));
		}
		else
		{
			AudioController.Instance.PlayAudio(SfxCategory.Lair, 8);
			SetElementManagerIndex(currentIndex + 1);
		}
    }

    /// <summary>
    /// Back button handler: destroys the newest placed copy, exits at the first step, and in DIY
    /// mode steps back one manager.
    /// </summary>
    public void OnPressBack()
    {
        if (activeConflictObject.Count > 0)
        {
            var tempLastObject = activeConflictObject[activeConflictObject.Count-1];
            activeConflictObject.RemoveAt(activeConflictObject.Count - 1);
            Destroy(tempLastObject);
        }

        if(currentIndex < 1)
        {
            StartCoroutine(PrepareHide());
        }
        
		// At step 0 this runs as well and passes -1, which deactivates every manager while
		// PrepareHide runs; below 1 still counts as the first step when the machine reopens.
		// Before the first show has built its managers there are none to step through.
		if(buildMethod == BuildMethod.DIY && elementManagers != null)
			SetElementManagerIndex(currentIndex - 1);
    }
	
	/// <summary>
	/// Exit sequence: removes input hooks, collapses the visible parts, restores full material
	/// alpha and stops the looping clip, then after one second kills the remaining tweens,
	/// including the endless bob, and calls Hide.
	/// </summary>
	private IEnumerator PrepareHide()
    {
        // Show starts PrepareShow by name, so the string form stops it.
        StopCoroutine("PrepareShow");

        //---| Initial values |---//
        //--------------------------------------------//
        backButtonController.Hide();
        backButtonController.OnClick -= OnPressBack;
        // A back before the pick leaves PrepareShow's method handlers subscribed; the next show adds them again.
        buttonBuildMethodRandomize.OnClick -= OnButtonPressRandomize;
        buttonBuildMethodDIY.OnClick -= OnButtonPressDIY;

        scrollablePanel.isInteractable = false;
        scrollablePanel.GetComponent<Image>().raycastTarget = false;
        //--------------------------------------------//

        //--------------------------------------------//
        //----------| Wait for animation |------------//

        Go.to(this.elementGroup, 0.5f, new GoTweenConfig().scale(new Vector3(0f, 1f, 0f), false).setEaseType(GoEaseType.BounceOut));
        Go.to(elementParent2, 0.5f, new GoTweenConfig().scale(new Vector3(0f, 1f, 0f), false).setEaseType(GoEaseType.BounceOut));
        Go.to(buildMethodsTransform, 0.5f, new GoTweenConfig().scale(new Vector3(0f, 1f, 0f), false).setEaseType(GoEaseType.BounceOut));

        isFlickering = false;
        SetMaterialFlickering(1f);
        particles.SetActive(false);

        AudioController.Instance.PlayAudio(SfxCategory.Lair, 3);
		AudioController.Instance.StopAudio(SfxCategory.Lair, 4);


        yield return new WaitForSeconds(1f);
        Go.killAllTweensWithTarget(elementGroup);
        Go.killAllTweensWithTarget(elementParent2);
        Go.killAllTweensWithTarget(buildMethodsTransform);
        Hide();
    }

    /// <summary>
    /// While the panel accepts input, a held press scrolls the current manager by the pointer's
    /// world x delta each frame. Flickering sits under the same check, so it only advances while
    /// the panel is interactable.
    /// </summary>
    private void  Update()
    {
        if (scrollablePanel.isInteractable)
        {
            if (scrollablePanel.isPressed)
            {
                AudioController.Instance.PlayAudio(SfxCategory.Lair, 9);
                elementManagers[currentIndex].Scroll(scrollablePanel.worldDelta.x);
            }

            //flicker material
            if (isFlickering)
            {
                if (Time.time > nextFlickerTime)
                {
                    // With flickeringHz 10 a new random alpha is picked every 0.1 s; with 0 the
                    // float division gives an infinite wait, so after one change the alpha never
                    // changes again.
                    nextFlickerTime = Time.time + 1f/flickeringHz;
                    SetMaterialFlickering(UnityEngine.Random.Range(flickeringMinAlpha,flickeringMaxAlpha));
                }
            }
        }
    }
	
	
	#region Init Element Managers

    /// <summary>
    /// The opponent list depends on the selected microfig: a superhero faces villains, anyone else
    /// faces superheroes. Each manager is made from the prefab under elementParent, keeping its
    /// local transform values, and is given its enum type and the build method.
    /// </summary>
    private void CreateElementManagers()
    {
        selectedCharacter = Utilities.ConvertMicroFigTo(PersistedData.Instance.SelectedPlayableMicrofig);
        if (Utilities.IsCharacterSuperHero(selectedCharacter))
        {
            conflictElementTypes = new[] { typeof(Villain), typeof(LocationType), typeof(ConflictType) };
        }
        else
        {
            conflictElementTypes = new[] { typeof(SuperHero), typeof(LocationType), typeof(ConflictType) };
        }

        elementManagers = new ConflictMachineElementManager[conflictElementTypes.Length];
        for (var i = 0; i < elementManagers.Length; i++)
        {
            elementManagers[i] = Instantiate(elementManagerPrefab);
            elementManagers[i].transform.SetParent(elementParent, false);
            elementManagers[i].Init(conflictElementTypes[i],buildMethod);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays constant through the loop
    /// and every existing child is reached.
    /// </summary>
    private void ClearElementManagers()
    {
        if (elementParent.childCount > 0)
        {
            for (int i = 0; i < elementParent.childCount; i++)
            {
                Destroy(this.elementParent.GetChild(i).gameObject);
            }
        }
    }

    #endregion Init Element Managers

    /// <summary>
    /// Activates only the manager at index and hides the rest; an index outside the array, such as
    /// -1, hides them all. The back button look is then refreshed for the new step.
    /// </summary>
    private void SetElementManagerIndex(int index)
    {
        AudioController.Instance.PlayAudio(SfxCategory.UI, 8);
        for (var i = 0; i < elementManagers.Length; i++)
        {
            elementManagers[i].gameObject.SetActive(i == index);
        }

        currentIndex = index;
        backButtonImage.sprite = currentIndex < 1 ? backButtonSpriteExit : backButtonSpriteGoBack;
        backButtonImage.transform.localScale = currentIndex < 1 ? Vector3.one : Vector3.one * 2.5f;
        backButtonBorder.enabled = currentIndex < 1;
    }

    /// <summary>
    /// Stops every manager, not only the current one, when the panel is released.
    /// </summary>
    private void OnRelease()
    {
        for (var i = 0; i < elementManagers.Length; i++)
        {
            elementManagers[i].StopScroll();
        }
    }

    #region Randomize

    /// <summary>
    /// Randomize flow: zooms the camera 6 back on local z, then for each of the three steps spins
    /// that manager to a random unlocked element, waits, and confirms it with OnPressContinue; the
    /// third confirm starts PrepareStartGame.
    /// </summary>
    private IEnumerator PrepareRandomizedGame()
    {

        //---| Initial values |---//
        //--------------------------------------------//
        backButtonController.Hide();
        // The back button is hidden and unhooked for the whole randomized run.
        backButtonController.OnClick -= OnPressBack;
        //--------------------------------------------//
        //--------------------------------------------//
        //---------| Camera zoom out first |----------//
        var lairCamera = LairStageManager.Instance.lairCamera;
        var camOriginalPos = lairCamera.transform.localPosition;
        var camZoomOutTarget = camOriginalPos - new Vector3(0f, 0f, 6f);
        Go.to(lairCamera.transform, 1f, new GoTweenConfig().localPosition(camZoomOutTarget, false).setEaseType(GoEaseType.BackInOut));

        AudioController.Instance.PlayAudio(SfxCategory.Lair, 22);

		var vehicleAnimator = LairStageManager.Instance.vehicle.lairAnimationManager;
        vehicleAnimator.TriggerAnimation(LairAnimationManager.LairAnimationType.CreateConflict);
        yield return new WaitForSeconds(1.5f);

        //--------------------------------------------//
        //------| Randomize and continue --------------//
        yield return StartCoroutine(RandomizeElement(0, false));
        yield return new WaitForSeconds(0.5f);
        OnPressContinue();
        vehicleAnimator.TriggerAnimation(LairAnimationManager.LairAnimationType.CreateConflict);
        yield return new WaitForSeconds(1.5f);

        //--------------------------------------------//
        //------| Randomize and continue --------------//
        yield return StartCoroutine(RandomizeElement(1, true));
        yield return new WaitForSeconds(0.5f);
        OnPressContinue();
        vehicleAnimator.TriggerAnimation(LairAnimationManager.LairAnimationType.CreateConflict);
        yield return new WaitForSeconds(1.5f);

        //--------------------------------------------//
        //------| Randomize and continue --------------//
        yield return StartCoroutine(RandomizeElement(2, false));
        yield return new WaitForSeconds(0.5f);
        OnPressContinue();

        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Spins a manager through at least three full rotations. distToTarget is whole rotations minus
    /// the target's x: with 8 elements 1 apart and the target at x 2, forward gives 3*8-2 = 22 and
    /// reversed gives -(24+2) = -26, both 2 short of a multiple of 8.
    /// </summary>
    private IEnumerator RandomizeElement(int managerIndex, bool reversed)
    {
        int minRotationCount = 3;
        var randomUnlockedElement = elementManagers[managerIndex].GetRandomUnlockedElement();
        var distToZero = randomUnlockedElement.transform.localPosition.x;
        var oneRotation = elementManagers[managerIndex].ElementListCount * elementManagers[managerIndex].ElementDistance;
        var distToTarget = minRotationCount * oneRotation + (reversed ? distToZero : -distToZero);
        if (reversed)
        {
            distToTarget = -distToTarget;
        }
        float speed = 1f;

        //control 0 ~ 1;
        var t = 0f;
        // t grows by deltaTime at speed 1, so the spin lasts about a second; aiScrollCurve maps t
        // to the fraction of distToTarget, and the do-while clamps t so its last call uses the
        // curve at 1.
        do
        {
            //Speed and duration control
            t += Time.deltaTime*speed;

            if (t > 1f)
            {
                t = 1f;
            }
            elementManagers[managerIndex].AutomaticScroll(aiScrollCurve.Evaluate(t) * distToTarget);

            AudioController.Instance.PlayAudio(SfxCategory.Lair, 9);

            yield return null;
        } while (t < 1f);
    }

    #endregion Randomize
	
	#region Launch Button
	
	/// <summary>
	/// Launch sequence: zooms out (DIY only), raises and presses the launch button, zooms in past
	/// the start point, collapses the machine, fills the black screen and then calls StartGame.
	/// </summary>
	private IEnumerator PrepareStartGame(BuildMethod buildMethod)
	{
		scrollablePanel.isInteractable = false;

		var lairCamera = LairStageManager.Instance.lairCamera;
        var camOriginalPos = lairCamera.transform.localPosition;
        if (buildMethod == BuildMethod.DIY)
        {
            backButtonController.Hide();
            backButtonController.OnClick -= OnPressBack;

            var camZoomOutTarget = camOriginalPos - new Vector3(0f, 0f, 6f);
            AudioController.Instance.PlayAudio(SfxCategory.Lair, 22);
            Go.to(lairCamera.transform, 1f, new GoTweenConfig().localPosition(camZoomOutTarget, false).setEaseType(GoEaseType.BackInOut));
            yield return new WaitForSeconds(1f);
        }
        else
        {
            // PrepareRandomizedGame zoomed out 6 already, so the original position is 6 ahead.
            camOriginalPos += new Vector3(0f, 0f, 6f);
        }


        Go.to(launchButton, 1f, new GoTweenConfig().localPosition(launchButton.localPosition + new Vector3(0, 2f, 0), false).setEaseType(GoEaseType.BounceOut));
        yield return new WaitForSeconds(1f);
		
		var vehicleAnimator = LairStageManager.Instance.vehicle.lairAnimationManager;
        vehicleAnimator.TriggerAnimation(LairAnimationManager.LairAnimationType.PressGoButton);
		yield return new WaitForSeconds(0.65f);
        
		AudioController.Instance.PlayAudio(SfxCategory.Lair, 28);
		if(AudioController.Instance)
			AudioController.Instance.PlayAudio(SfxCategory.Lair, 0);
		
		// Lowers the button 0.57 as the press.
		Go.to(launchButtonTransform, 1f, new GoTweenConfig().localPosition(launchButtonTransform.localPosition - new Vector3(0, 0.57f, 0), false).setEaseType(GoEaseType.BackIn));
		yield return new WaitForSeconds(1f);
		
		// Both methods reach here with camOriginalPos at the pre-zoom-out position, so the zoom-in
		// ends 0.5 in front of where the camera began.
		var camZoomInTarget = camOriginalPos + new Vector3(0f, 0f, 6.5f);
		AudioController.Instance.PlayAudio(SfxCategory.Lair, 22);
		Go.to(lairCamera.transform, 1f, new GoTweenConfig().localPosition(camZoomInTarget, false).setEaseType(GoEaseType.BackOut));
		
		Go.to(launchButton, 1f, new GoTweenConfig().localPosition(launchButton.localPosition - new Vector3(0, 2f, 0), false).setEaseType(GoEaseType.BounceInOut));
		Go.to(this.elementGroup, 0.5f, new GoTweenConfig().scale(new Vector3(0f, 1f, 0f), false).setEaseType(GoEaseType.BounceOut));
		AudioController.Instance.PlayAudio(SfxCategory.Lair, 5);

		AudioController.Instance.PlayAudio(SfxCategory.Lair, 10);
		
		
        yield return new WaitForSeconds(0.5f);
        Go.to(elementParent2, 0.5f, new GoTweenConfig().scale(new Vector3(0f, 1f, 0f), false).setEaseType(GoEaseType.BounceOut));
        AudioController.Instance.PlayAudio(SfxCategory.Lair, 5);
        isFlickering = false;//turn off flickering material
        SetMaterialFlickering(1f);

        yield return new WaitForSeconds(.35f);
		// The fillAmount tween on the Image covers the screen in 0.15 s before the scene change.
		Go.to(blackScreenFilter, 0.15f, new GoTweenConfig().floatProp("fillAmount", 1f, false).setEaseType(GoEaseType.Linear));
		
		yield return new WaitForSeconds(1f);

        Go.killAllTweensWithTarget(elementGroup);
        Go.killAllTweensWithTarget(launchButtonTransform);
        Go.killAllTweensWithTarget(launchButton);

        Go.killAllTweensWithTarget(elementParent2);


        particles.SetActive(false);
		StartGame();
	}
	
	#endregion Launch Button

    /// <summary>
    /// Clears managers and placed copies, then writes the selection into ConflictManager: the
    /// player's character fills their own side, while the opponent and the other two values come
    /// from GetState. If ConflictManager is missing it logs and returns without loading a scene.
    /// </summary>
    private void StartGame()
    {
        // Destroy is deferred to the end of the frame, so GetState below can still read the
        // managers cleared here.
        ClearElementManagers();

        if (activeConflictObject.Count > 0)
        {
            for (int i = 0; i < activeConflictObject.Count; i++)
            {
                Destroy(activeConflictObject[i].gameObject);
            }
            activeConflictObject.Clear();
        }

        if (ConflictManager.Instance == null)
        {
            Debug.Log("Cannot start game. Conflict manager is missing.");
            return;
        }
        if (Utilities.IsCharacterSuperHero(selectedCharacter))
        {
            ConflictManager.Instance.superHero = Utilities.ConvertCharacterToSuperHero(selectedCharacter);
            ConflictManager.Instance.villain = GetState<Villain>() ;
            ConflictManager.Instance.playingAsVillain = false;
        }
        else
        {
            ConflictManager.Instance.villain = Utilities.ConvertCharacterToVillain(selectedCharacter);
            ConflictManager.Instance.superHero = GetState<SuperHero>();
            ConflictManager.Instance.playingAsVillain = true;
        }
        ConflictManager.Instance.location = GetState<LocationType>();
        ConflictManager.Instance.conflictType = GetState<ConflictType>();

        MMFlurry.Instance.EnteringGame(randomMission);

        AudioController.Instance.StopAudio(SfxCategory.Lair, 4);
        SceneLoader.Instance.LoadLoadingScene();
    }

    /// <summary>
    /// Returns the enum value at position conflictIndex in Enum.GetValues for the manager whose
    /// type is T, or the first value if none matches. GetValues sorts by value, so if the values
    /// were 0,1,2,4, index 3 gives 4, the same value ConflictMachineElementController matches as 2
    /// to the power 3-1.
    /// </summary>
    private T GetState<T>()
    {
        for (var i = 0; i < elementManagers.Length; i++)
        {
            if(elementManagers[i].conflictElementType == typeof(T))
            {
                return (T)Enum.GetValues(typeof(T)).GetValue(elementManagers[i].GetActiveElement().conflictIndex);
            }
        }
        return (T)Enum.GetValues(typeof(T)).GetValue((int)0);
    }



    /// <summary>
    /// Writes the same _Alpha to every flicker material; 1 leaves them solid when flickering stops.
    /// </summary>
    private void SetMaterialFlickering(float value)
    {
        for (int i = 0; i < materialHoloFlickering.Length; i++)
        {
            materialHoloFlickering[i].SetFloat("_Alpha", value);
        }
    }


   
}
