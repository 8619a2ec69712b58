/*
 * Builds the match scene in one pass. It makes pools of content elements parked far below the
 * world, and contents laid out from compact spec strings. It makes four locations, each with road
 * segments, side scenery and pre- and post-showdown sequences, then both cars, the chase camera,
 * and the game, pause, tutorial and health GUIs. Last come the LevelManager that takes most of
 * these, the camera-and-canvas container, and ShowdownAndReward.Build. Codes, Tags and the pool
 * indices 0 to 7 share one order. Every post-showdown content is a lane-mirrored copy of a
 * pre-showdown one, and all four locations share the same content objects.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the MainBaked scene (the match) as the Unity editor would have saved it: the LevelManager
/// with a Location per LocationType (road segments, side scenery, content sequences), the pools of
/// content elements, both cars with all six characters, the chase camera, the lighting and the
/// in-game GUI, shown for AppState.Game. ShowdownAndReward adds the throwable and the reward screen.
/// </summary>
public static class MainBakedScene
{
    /// <summary>
    /// The six characters are listed heroes first, then villains. PickupPrefab makes one ammo
    /// visual per entry in this order, and both cars carry all six.
    /// </summary>
    internal static readonly CharacterName[] Everyone = { CharacterName.Batman, CharacterName.Robin, CharacterName.TheFlash,
        CharacterName.Bane, CharacterName.Catwoman, CharacterName.CptCold };
    /// <summary>
    /// A token's lane digit indexes this array: 0 gives x -2, 1 gives 0 and 2 gives 2.
    /// </summary>
    static readonly float[] Lanes = { -2f, 0f, 2f };

    // A content is a list of "<code><lane>@<z>": the code picks the dummy's tag (the pool it draws
    // from), R bakes a ramp. Segments are 60 long; piles keep clear of the path points at z 10 and 40.
    const string Codes = "soarcbth";
    /// <summary>
    /// The letter at index k of Codes picks Tags[k]: s is StudPickup, o SolidObstacle, a Pickup, r
    /// PileOfBricks, c PassiveObstacle, b BoostPad, t StuntTrigger and h BlockingHero. The same k
    /// is the pool index given to Pool in Build, so all three orders must change together. A letter
    /// outside Codes other than R makes IndexOf return -1 and Tags[-1] throw.
    /// </summary>
    static readonly string[] Tags = { "StudPickup", "SolidObstacle", "Pickup", "PileOfBricks", "PassiveObstacle", "BoostPad", "StuntTrigger", "BlockingHero" };
    /// <summary>
    /// Each of the six specs is built twice, once as-is before the showdown and once lane-mirrored
    /// after it. For example, "o0@22 o2@22" puts solid obstacles at x -2 and x 2 at z 22 and leaves
    /// the centre lane open.
    /// </summary>
    static readonly string[] ChaseContents =
    {
        "s1@4 s1@8 s1@12 o0@22 o2@22 s1@26 s1@30 a1@36 b0@46 s2@50 s2@54",
        "R1@14 t1@22 t1@28 t1@34 s1@44 s1@48 c0@52 c2@52 c1@56",
        "s0@4 s0@8 r1@16 s2@24 s2@28 o1@32 a0@44 c2@50 s1@56",
        "b1@6 s1@14 s1@18 s1@22 o0@28 o2@28 s0@44 s2@48 a1@54",
        "h1@6 s0@20 s0@24 s2@30 s2@34 r0@46 r2@46 s1@54",
        "s2@4 s1@8 s0@12 o1@20 a2@30 s0@34 b1@44 s1@50 s1@54",
    };
    /// <summary>
    /// The three tutorial contents are never mirrored. The first holds only studs.
    /// </summary>
    static readonly string[] TutorialContents =
    {
        "s1@10 s1@14 s1@18 s0@30 s0@34 s0@38 s2@50 s2@54 s2@58",
        "s2@6 s2@10 s2@14 s0@28 s0@32 c1@44 s1@50 s1@54",
        "s0@6 s0@10 o1@24 s2@30 s2@34 a1@46 s1@52",
    };

    public static void Build()
    {
        // The same mesh object goes to the boost pad prefab and to LevelManager as boostPadMesh.
        Mesh boostPadMesh = new Mesh { colors = Fill(Color.white, 24) };
        // A one-shot, one-second particle prefab that plays on awake. Both cars share it as
        // studDropPrefab.
        GameObject studDrop = Obj("StudDrop");
        Add<ParticleSystem>(studDrop, "loop", false, "playOnAwake", true, "duration", 1f);
        Engine.MakePrefab(studDrop);

        #region Pools
        // The pools sit at y -1000, far below the road.
        GameObject poolManager = Obj("PoolManager", null, new Vector3(0f, -1000f, 0f));
        Transform pools = poolManager.transform;
        // The pool counts are 40 studs, 10 solid obstacles, 8 pickups, 6 piles, 10 cones, 4 boost
        // pads, 6 stunt triggers, 2 blocking heroes, 30 UI pickups and 8 flying obstacles.
        Pool(pools, 0, StudPickupPrefab(), 40);
        Pool(pools, 1, Element<SolidObstacle>("SolidObstacle", new Vector3(1.6f, 1.5f, 1f)), 10);
        Pool(pools, 2, PickupPrefab(), 8);
        Pool(pools, 3, PileOfBricksPrefab(), 6);
        Pool(pools, 4, Cone("PassiveObstacle", false), 10);
        BoostPad boostPad = Element<BoostPad>("BoostPad", new Vector3(1.8f, 0.5f, 3f));
        // The mesh is swapped in before Pool turns the boost pad into a prefab.
        boostPad.GetComponent<MeshFilter>().sharedMesh = boostPadMesh;
        Pool(pools, 5, boostPad, 4);
        Pool(pools, 6, Element<StuntTrigger>("StuntTrigger", new Vector3(7f, 8f, 1f)), 6);
        Pool(pools, 7, BlockingHeroPrefab(), 2);
        GameObject uiPickup = Obj("UIPickup");
        uiPickup.AddComponent<Image>();
        // The same uiPickup object is pooled here and passed to UIPickupManager as its
        // pickupPrefab.
        Pool(pools, 8, uiPickup.AddComponent<UIPickup>(), 30);
        GameObject flying = Obj("FlyingObstacle");
        Look(flying);
        // The flying obstacle's mesh filter and renderer fields both point at its own GameObject.
        // Its forces and spin angles are given as min/max ranges.
        Pool(pools, 9, Add<FlyingObstacle>(flying, "meshFilter", flying, "meshRenderer", flying, "cachedTransform", flying.transform,
            "gravity", 20f, "minUpwardForce", 6f, "maxUpwardForce", 10f, "maxSidewaysForce", 4f, "forwardForce", 5f,
            "minRotAngle", 90f, "maxRotAngle", 360f), 8);
        // PoolManager is added only after all ten pools exist as its children.
        poolManager.AddComponent<PoolManager>();
        #endregion

        #region Contents, locations and lighting
        // The contents sit at y -500. Each one is placed along x at 40 times its slot index.
        Transform contents = Obj("Contents", null, new Vector3(0f, -500f, 0f)).transform;
        // contentCount gives each content its own slot: tutorials take 0 to 2, pre-showdown
        // contents 3 to 8 and post-showdown contents 9 to 14. That leaves 15 afterwards, so the
        // showdown content lands at x 600.
        int contentCount = 0;
        LevelContent[] tutorialContents = new LevelContent[TutorialContents.Length];
        for (int i = 0; i < tutorialContents.Length; i++)
            tutorialContents[i] = Content("TutorialContent" + i, contents, contentCount++, TutorialContents[i], false);
        // chase[0] holds the pre-showdown contents and chase[1] the mirrored post-showdown ones,
        // with mirroring chosen by p == 1.
        LevelContent[][] chase = new LevelContent[2][];
        for (int p = 0; p < 2; p++)
        {
            chase[p] = new LevelContent[ChaseContents.Length];
            for (int i = 0; i < ChaseContents.Length; i++)
                chase[p][i] = Content((p == 0 ? "PreShowdownContent" : "PostShowdownContent") + i, contents, contentCount++, ChaseContents[i], p == 1);
        }
        // The showdown content is placed in the slot after all the others.
        GameObject showdownContent = Obj("ShowdownTriggerContent", contents, new Vector3(contentCount * 40f, 0f, 0f));
        GameObject showdownTrigger = Obj("ShowdownTrigger", showdownContent.transform, new Vector3(0f, 0f, 30f));
        // The trigger sits at z 30 in its content. It is 12 wide, 2 deep and 4 high, centred 2 up,
        // so it spans y 0 to 4.
        Add<BoxCollider>(showdownTrigger, "isTrigger", true, "center", new Vector3(0f, 2f, 0f), "size", new Vector3(12f, 4f, 2f));
        showdownTrigger.AddComponent<ShowdownTrigger>();
        // This LevelContent is given no dummies.
        LevelContent showdownTriggerContent = showdownContent.AddComponent<LevelContent>();

        string[] locationNames = { "City", "Beach", "Park", "BatLair" };
        Location[] locations = new Location[4];
        LightingSetup[] lightingSetups = new LightingSetup[4];
        GameObject lightingManager = Obj("LightingManager");
        for (int l = 0; l < 4; l++)
        {
            string name = locationNames[l];
            GameObject location = Obj("Location" + name);
            LevelSegment[] segments = new LevelSegment[4];
            // pathX alternates with the segment index: segments 0 and 2 get 1.5, and segments 1
            // and 3 get -1.5.
            for (int s = 0; s < segments.Length; s++)
                segments[s] = Segment(name + "Segment" + s, location.transform, s % 2 == 0 ? 1.5f : -1.5f);
            SecondaryScenerySegment[] scenery = new SecondaryScenerySegment[2];
            for (int s = 0; s < scenery.Length; s++)
            {
                GameObject piece = Obj(name + "Scenery" + s, location.transform);
                // Each scenery piece has its hook 200 along z.
                scenery[s] = Add<SecondaryScenerySegment>(piece, "hook", Obj("Hook", piece.transform, new Vector3(0f, 0f, 200f)).transform);
            }
            // (LocationType)(1 << l) casts 1, 2, 4 and 8 for City, Beach, Park and BatLair. The
            // lighting setup below uses the same value, so each lighting setup is paired with its
            // location.
            locations[l] = Add<Location>(location, "locationType", (LocationType)(1 << l), "levelSegments", segments,
                "secondaryScenerySegments", scenery, "preShowdownSequences", Sequences(name + "Pre", chase[0]),
                "postShowdownSequences", Sequences(name + "Post", chase[1]));
            GameObject lighting = Obj("Lighting" + name, lightingManager.transform);
            lightingSetups[l] = Add<LightingSetup>(lighting, "locationName", (LocationType)(1 << l), "skyboxMaterial", Mat("Skybox" + name));
            // Every lighting setup starts inactive.
            lighting.SetActive(false);
        }
        Add<LightingManager>(lightingManager, "lightingSetups", lightingSetups);
        #endregion

        #region Cars
        GameObject playerCar = Obj("PlayerCar");
        // The player body is tagged Player and put on the player layer.
        GameObject playerBody = Body("PlayerCarBody", playerCar.transform, Vector3.zero, "Player", LayerManager.layerPlayer);
        // Each transform nests under the one before it: spin, then wobble, side swing and in-air.
        // A rotation on any of them carries everything below it, and the model and characters hang
        // from the innermost.
        Transform spin = Obj("PlayerCarSpin", playerBody.transform).transform;
        Transform wobble = Obj("PlayerCarWobble", spin).transform;
        Transform sideSwing = Obj("PlayerCarSideSwing", wobble).transform;
        Transform inAir = Obj("PlayerCarInAir", sideSwing).transform;
        Look(Obj("PlayerCarModel", inAir));
        CharacterManager playerCharacters = Managers(playerCar, inAir, "Player", CharacterHost.Player, Everyone, out AnimationManager playerAnimation);
        // The throw origin sits 0.2 right and 1 up on the body.
        PlayerCar player = Add<PlayerCar>(playerCar, "animationManager", playerAnimation, "characterManager", playerCharacters,
            "carTransform", playerBody.transform, "studDropPrefab", studDrop,
            "throwOrigin", Obj("PlayerThrowOrigin", playerBody.transform, new Vector3(0.2f, 1f, 0f)).transform,
            "carSpinTransform", spin, "carWobbleTransform", wobble, "carSideSwingTransform", sideSwing, "carRotationInAirTransform", inAir,
            "maxForwardAngle", 30f, "laneWidth", 2.5f, "hitForce", 6f, "sidewaysForceDampening", 10f,
            "jumpDampFactor", 1.5f, "gravity", 25f, "carYOffset", 0.1f, "bounceDampening", 3f, "maxBounceVelocity", 2f);

        GameObject villainCar = Obj("VillainCar");
        // The villain body starts at z 60, which equals the villain's maxZ below. It is tagged
        // Opponent and put on the opponent layer.
        GameObject villainBody = Body("VillainCarBody", villainCar.transform, new Vector3(0f, 0f, 60f), "Opponent", LayerManager.layerOpponent);
        villainBody.AddComponent<CarCollision>();
        Transform villainWobble = Obj("VillainWobble", villainBody.transform).transform;
        Transform villainSwing = Obj("VillainSideSwing", villainWobble).transform;
        Look(Obj("VillainCarModel", villainSwing));
        // The three stop signs come in Batman, TheFlash, Robin order.
        Animator[] fullStops = Signs("FullStop", villainBody.transform);
        CharacterManager villainCharacters = Managers(villainCar, villainSwing, "Villain", CharacterHost.AI, Everyone, out AnimationManager villainAnimation);
        // The villain's z stays between minZ 8 and maxZ 60. Its throw origin faces back toward the
        // player, 3 units toward -z.
        VillainCar villain = Add<VillainCar>(villainCar, "animationManager", villainAnimation, "characterManager", villainCharacters,
            "carTransform", villainBody.transform, "studDropPrefab", studDrop,
            "throwOrigin", Obj("VillainThrowOrigin", villainBody.transform, new Vector3(0f, 1f, -3f)).transform,
            "wobbleTransform", villainWobble, "carSideSwingTransform", villainSwing,
            "directionTransform", Obj("VillainDirection", villainCar.transform, new Vector3(0f, 0.5f, 63f)).transform,
            "villainDistanceCurve", Rise(), "enteringCL2Curve", Rise(), "exitingCL2Curve", Rise(), "wobbleRageCurve", Rise(),
            "maxZ", 60f, "minZ", 8f, "villainSpeed", 20f, "minCatchUpToTargetZStep", 2f, "catchUpToTargetZStepDenominator", 2f,
            "heroFullStopPropAnimators", fullStops, "rageLevelsWobbleNums", new[] { 1f, 2f, 3f });
        #endregion

        #region Camera
        // The camera starts at (0, 3, -6), tilted 10 degrees down. CoreLoop1 is a root object at
        // that same spot, and CoreLoop2 is a root object higher up at (0, 8, -4).
        GameObject cameraObject = Obj("ChaseCamera", null, new Vector3(0f, 3f, -6f));
        cameraObject.transform.localRotation = Quaternion.Euler(10f, 0f, 0f);
        // A field of view of 60 equals normalFOV, and the speed boost uses 80.
        Camera chaseCamera = Add<Camera>(cameraObject, "fieldOfView", 60f);
        GameObject speedParticles = Obj("SpeedParticles", cameraObject.transform, new Vector3(0f, 0f, 10f));
        // Speed-particle emission starts at 20, which is also the minimum, and can go up to 100.
        Add<ChaseCamera>(cameraObject, "carTarget", playerBody.transform,
            "coreLoop1Transform", Obj("CoreLoop1", null, new Vector3(0f, 3f, -6f)).transform,
            "coreLoop2Transform", Obj("CoreLoop2", null, new Vector3(0f, 8f, -4f)).transform,
            "transitionCurve", Rise(), "catchUpSpeedX", 5f, "catchUpSpeedY", 5f,
            "speedParticlesSystem", Add<ParticleSystem>(speedParticles, "emissionRate", 20f), "minEmissionRate", 20, "maxEmissionRate", 100,
            "emissionRateCurve", Rise(), "flashFOVCurve", Bump(), "cachedCamera", chaseCamera,
            "normalFOV", 60f, "speedBoostFOV", 80f, "minCameraHeight", 2f, "shakeCameraMagnitudeCurve", Bump());
        #endregion

        #region Game GUI
        GameObject canvas = Ui("GameCanvas");
        // The canvas renders through the chase camera.
        Add<Canvas>(canvas, "renderMode", RenderMode.ScreenSpaceCamera, "worldCamera", chaseCamera);
        RectTransform canvasTransform = (RectTransform)canvas.transform;
        // The canvas is 1280x720. The steering input below copies this size.
        canvasTransform.sizeDelta = new Vector2(1280f, 720f);
        Transform gameGUI = Ui("GameGUI", canvasTransform).transform;

        // The stud counter sits at y 480 with its icon 60 to the left.
        GameObject studs = Ui("StudsCollected", gameGUI, new Vector3(0f, 480f, 0f));
        Image studIcon = Img("StudIcon", studs.transform, -60f);
        Text studText = Txt("Studs", studs.transform, "0");
        Transform studTarget = Ui("StudTarget", studs.transform, new Vector3(-60f, 0f, 0f)).transform;
        // The ammo panel sits at y 240 and the blueprint panel at y 120. Each starts at its hidden
        // x of -800.
        UIShowHide ammoPanel = Panel("Ammo", gameGUI, 240f, out Image ammoIcon, out Text ammoText);
        UIShowHide blueprintPanel = Panel("Blueprints", gameGUI, 120f, out Image blueprintIcon, out Text blueprintText);
        Button pauseButton = Btn("PauseButton", gameGUI, 730f, 460f);
        Transform[] controlPoints = new Transform[8];
        // Even control points get x -200 and odd ones x 200. Points below index 6 get y 100 and
        // the rest y -300. For example, index 6 is at (-200, -300).
        for (int i = 0; i < controlPoints.Length; i++)
            controlPoints[i] = Ui("PickupControlPoint" + i, gameGUI, new Vector3(i % 2 == 0 ? -200f : 200f, i < 6 ? 100f : -300f, 0f)).transform;

        // The attack GUI sits at (450, -250). Its container holds the button, the mesh and the two
        // images, so they move and hide together.
        GameObject attackGUI = Ui("AttackButtonGUI", gameGUI, new Vector3(450f, -250f, 0f));
        GameObject attackContainer = Ui("AttackButtonContainer", attackGUI.transform);
        Button attackButton = Btn("AttackButton", attackContainer.transform, 0f, 0f);
        Transform attackMesh = Ui("AttackButtonMesh", attackContainer.transform).transform;
        Look(Obj("AttackButtonMeshRenderer", attackMesh));
        AttackButtonGUI attackButtonGUI = Add<AttackButtonGUI>(attackGUI, "buttonContainer", attackContainer, "attackGUIButton", attackButton,
            "attackButton", attackMesh, "ammoIconImage", Img("AttackAmmoIcon", attackContainer.transform),
            "cooldownImage", Img("AttackCooldown", attackContainer.transform), "ammoSprites", Sprites("AttackAmmo", 6),
            "showHideCurve", Rise(), "buttonPressCurve", Rise(), "buttonFlashCurve", Bump(),
            "buttonColors", new[] { Color.red, Color.white, Color.blue, Color.white });

        Transform steeringGUI = Ui("SteeringWheelGUI", canvasTransform).transform;
        GameObject wheel = Ui("SteeringWheel", steeringGUI, new Vector3(0f, -480f, 0f));
        Img("Wheel", wheel.transform);
        SteeringWheel steeringWheel = Add<SteeringWheel>(wheel, "maxRotation", 90f);
        Image steeringInput = Img("SteeringInput", steeringGUI);
        // The input image is sized to the whole canvas and lives under the steering GUI. The
        // player's steeringInput is set only here, after the car exists.
        steeringInput.rectTransform.sizeDelta = canvasTransform.sizeDelta;
        Set(player, "steeringInput", steeringInput.gameObject.AddComponent<InputDetector>());

        Add<GameGUIScreen>(gameGUI.gameObject, "steeringWheelTransform", wheel.transform, "studsCollectedTransform", studs.transform,
            "pauseButtonTransform", pauseButton.transform);
        // UIPickupManager gets 4 stud sprites, 6 ammo sprites and 7 blueprint sprites. Its targets
        // are the stud target and the two panel icons.
        Add<UIPickupManager>(gameGUI.gameObject, "guiCamera", chaseCamera, "canvasTransform", canvasTransform, "pickupPrefab", uiPickup,
            "inGameUIParent", Ui("InGameUI", gameGUI).transform, "studTypes", Sprites("Stud", 4), "ammoTypes", Sprites("Ammo", 6),
            "blueprints", Sprites("Blueprint", 7),
            "studCollectedTransform", studs.transform, "iconStudCollected", studIcon, "textStudCollected", studText,
            "ammoCollectedTransform", ammoPanel.transform, "iconAmmoCollected", ammoIcon, "textAmmoCollected", ammoText, "ammoShowHide", ammoPanel,
            "blueprintCollectedTransform", blueprintPanel.transform, "iconBlueprintCollected", blueprintIcon,
            "textBlueprintCollected", blueprintText, "blueprintShowHide", blueprintPanel,
            "targetPosStud", studTarget, "targetPosAmmo", ammoIcon.transform, "targetPosBlueprint", blueprintIcon.transform,
            "spawnPos", Ui("PickupSpawn", gameGUI).transform, "controlPoints", controlPoints,
            "pickupMoveCurve", Rise(), "pickupScaleCurve", Rise(), "showHidePositions", new[] { ammoPanel.transform, blueprintPanel.transform },
            "showHideCurve", Rise(), "popTransformCurve", Rise());

        // The pause screen's centre starts at x 1200, beyond the right edge of the 1280-wide
        // canvas (at x 640).
        GameObject pauseScreen = Ui("PauseScreen", canvasTransform, new Vector3(1200f, 0f, 0f));
        GameObject pause = Ui("PauseInGame", canvasTransform);
        // The music slider sits at y 250 and the effects slider at y 200 on the pause screen.
        Add<PauseInGame>(pause, "homeButton", Btn("HomeButton", pauseScreen.transform, 0f, -100f), "activatePauseButton", pauseButton,
            "resumePlayButton", Btn("ResumeButton", pauseScreen.transform, 0f, 100f), "resumePlayButtonCurve", Bump(),
            "pauseScreenTransform", pauseScreen.transform,
            "sliderMusic", Ui("MusicSlider", pauseScreen.transform, new Vector3(0f, 250f, 0f)).AddComponent<Slider>(),
            "sliderFx", Ui("FxSlider", pauseScreen.transform, new Vector3(0f, 200f, 0f)).AddComponent<Slider>());

        // The tutorial parts start hidden. The background, arrows, attack arrow and space bar are
        // inactive, while the crosshair stays active with only its image disabled.
        Image background = Img("TutorialBackground", canvasTransform);
        background.gameObject.SetActive(false);
        GameObject arrows = Img("TutorialArrows", canvasTransform, -200f, -250f).gameObject;
        Add<TutorialGUIArrow>(Img("TutorialRisingArrow", arrows.transform).gameObject, "movementCurve", Rise());
        arrows.SetActive(false);
        GameObject attackArrow = Img("TutorialAttackArrow", canvasTransform, 300f, -250f).gameObject;
        attackArrow.SetActive(false);
        Image spaceBar = Img("TutorialSpaceBar", canvasTransform, 0f, -300f);
        spaceBar.gameObject.SetActive(false);
        Image crossHair = Img("TutorialCrossHair", canvasTransform);
        crossHair.enabled = false;
        // The opponent camera hangs on the villain body, 3 up and 5 back. The time scale slows to
        // 0.01 during the tutorial's slow-downs.
        Add<TutorialManager>(Ui("Tutorial", canvasTransform), "backgroundShowColor", new Color(0f, 0f, 0f, 0.6f), "background", background,
            "gameGUI", gameGUI, "steeringWheelGUI", steeringGUI, "pauseButton", pauseButton,
            "arrowsTransform", arrows.transform, "arrowsTargetPosition", new Vector3(200f, -250f, 0f),
            "parentStage1", Ui("TutorialStage1", canvasTransform).transform, "parentStage2", Ui("TutorialStage2", canvasTransform).transform,
            "arrowAmmoTargetPosition", new Vector3(-500f, 200f, 0f), "notificationArrowAttackButton", attackArrow.transform,
            "arrowAttackButtonTargetPosition", new Vector3(350f, -250f, 0f), "spaceBarImage", spaceBar,
            "spaceBarSpriteUp", new Sprite("SpaceBarUp"), "spaceBarSpriteDown", new Sprite("SpaceBarDown"),
            "opponentCamera", Add<Camera>(Obj("OpponentCamera", villainBody.transform, new Vector3(0f, 3f, -5f))), "crossHair", crossHair,
            "downTime", 0.3f, "upTime", 0.3f, "timeSlowDownTo", 0.01f, "slowUpDownSpeed", 10f);

        // Health points and the showdown's action zone hang over the cars in the world.
        GameObject healthCanvas = Ui("HealthCanvas");
        Add<Canvas>(healthCanvas, "renderMode", RenderMode.WorldSpace, "worldCamera", chaseCamera);
        // The two pivots are children of the world-space canvas, at heights 3 and 4.
        Transform playerPivot = Ui("PlayerHpPivot", healthCanvas.transform, new Vector3(0f, 3f, 0f)).transform;
        Transform villainPivot = Ui("VillainHpPivot", healthCanvas.transform, new Vector3(0f, 4f, 0f)).transform;
        Add<HealthGUIManager>(healthCanvas, "playerHpPivot", playerPivot, "villainHpPivot", villainPivot,
            "playerHealth", Health("PlayerHealth", playerPivot), "villainHealth", Health("VillainHealth", villainPivot),
            "healthPointSprites", Sprites("HealthPoint", 3));
        GameObject actionZone = Ui("ActionZone", healthCanvas.transform);
        // The action-zone image starts disabled.
        Img("ActionZoneImage", actionZone.transform).enabled = false;
        Add<TutorialGUIShowdown>(actionZone, "attackButton", attackContainer, "flashCurve", Bump());
        #endregion

        #region LevelManager
        GameObject levelManager = Obj("LevelManager");
        // currentTopSpeed and targetSpeed start equal to topSpeed, 30. The four stud values, 10,
        // 50, 100 and 250, match the four stud sprites in count. The tutorial is wrapped in its
        // own ContentSequence.
        Add<LevelManager>(levelManager, "playerCar", player, "villainCar", villain, "steeringWheel", steeringWheel,
            "locations", locations, "blueprintInContentSpawnRate", 4,
            "tutorial", new ContentSequence { name = "Tutorial", levelContents = tutorialContents },
            "carAcceleration", 10f, "carSpinDeceleration", 40f, "topSpeed", 30f, "currentTopSpeed", 30f, "targetSpeed", 30f,
            "minBend", 2f, "maxBend", 6f, "minBendStart", 40f, "bendMaterials", new[] { Mat("Bend") },
            "speedBoostDuration", 2f, "boostPadMesh", boostPadMesh, "rampMaxEntryHeight", 0.5f, "speedBoostCurve", Bump(),
            "shakeMagnitudeOnSolidObstacleHit", 0.1f, "showdownTriggerContent", showdownTriggerContent,
            "studValues", new[] { 10, 50, 100, 250 }, "CL1PreShowdownBaseDuration", 30f, "CL1PostShowdownBaseDuration", 15f,
            "speedBoostProgressRateModifier", 2f, "attackButtonGui", attackButtonGUI, "SkyboxMaterial", Mat("Skybox"),
            "skyboxRotationMultiplier", 0.5f);
        #endregion

        #region Developer helpers
        GameObject helpers = Obj("DeveloperHelpers");
        helpers.AddComponent<HUDFps>();
        Add<AudioTesting>(Obj("AudioTesting", helpers.transform));
        GameObject coneTester = Obj("ConeTester", helpers.transform);
        // The tester's cone is the rigidbody cone, which Cone itself turns into a prefab because
        // it is never pooled.
        Add<ConeTester>(coneTester, "cone", Cone("TestCone", true), "numCones", 10, "useRigidbodes", true);
        // The cone tester starts inactive.
        coneTester.SetActive(false);
        #endregion

        // Made last, so everything above has woken before the container hides the game's canvases.
        Add<SceneCamerasAndCanvasesContainer>(Obj("GameCamerasAndCanvases"), "associatedAppState", AppState.Game,
            "canvasObjects", new[] { canvas, healthCanvas }, "cameras", new[] { chaseCamera });

        // ShowdownAndReward.Build runs after the container exists and receives both cars.
        ShowdownAndReward.Build(player, villain);
    }

    #region Level
    static LevelSegment Segment(string name, Transform parent, float pathX)
    {
        GameObject segment = Obj(name, parent);
        GameObject road = Obj("Road", segment.transform);
        road.layer = LayerManager.layerGround;
        // The road collider is 8 wide and 1 thick, centred at y -0.5 and z 30. Its top is at y 0
        // and it spans z 0 to 60.
        Add<BoxCollider>(road, "center", new Vector3(0f, -0.5f, 30f), "size", new Vector3(8f, 1f, 60f));
        road.AddComponent<Ramp>();
        Look(road);
        GameObject pathPoints = Obj("PathPoints", segment.transform);
        for (int i = 0; i < 2; i++)
        {
            // Point 0 sits at (pathX, 0.5, 10) and point 1 at (-pathX, 0.5, 40). With pathX 1.5
            // they are at x 1.5 and x -1.5.
            GameObject point = Obj("PathPoint" + i, pathPoints.transform, new Vector3(i == 0 ? pathX : -pathX, 0.5f, 10f + 30f * i));
            point.layer = LayerManager.layerPathPoints;
            // Each path point is a thin collider 12 wide and 0.2 deep, so it is wider than the
            // 8-wide road.
            Add<BoxCollider>(point, "size", new Vector3(12f, 1f, 0.2f));
        }
        pathPoints.AddComponent<VillainPathPoints>();
        // The hook sits at z 60, the far end of the road collider.
        LevelSegment levelSegment = Add<LevelSegment>(segment, "hook", Obj("Hook", segment.transform, new Vector3(0f, 0f, 60f)).transform);
        // Every segment starts inactive.
        segment.SetActive(false);
        return levelSegment;
    }

    static LevelContent Content(string name, Transform parent, int index, string spec, bool mirror)
    {
        GameObject content = Obj(name, parent, new Vector3(index * 40f, 0f, 0f));
        List<Transform> dummies = new List<Transform>();
        int advancedPickups = 0;
        foreach (string token in spec.Split(' '))
        {
            // A token is one letter, one lane digit, '@' and then z. Substring(3) relies on that
            // layout. For example, "o2@22" with mirror set gives Lanes[0], so x -2 and z 22.
            int lane = token[1] - '0';
            Vector3 position = new Vector3(Lanes[mirror ? 2 - lane : lane], 0f, float.Parse(token.Substring(3), CultureInfo.InvariantCulture));
            if (token[0] == 'R')
            {
                // 2 up over 8 forward: the car rides up and leaves it flying into the stunt triggers.
                GameObject ramp = Obj("Ramp", content.transform, position + new Vector3(0f, 1f, 0f));
                // The ramp's centre is 1 up and it is 2 high, so it spans y 0 to 2. A ramp adds no
                // dummy and is not counted.
                ramp.layer = LayerManager.layerGround;
                Add<BoxCollider>(ramp, "size", new Vector3(7f, 2f, 8f));
                Add<Ramp>(ramp, "slope", 0.25f, "angle", 14f);
                Look(ramp);
                continue;
            }
            // Dummies are numbered by the running dummy count, which skips ramps.
            GameObject dummy = Obj(name + "Dummy" + dummies.Count, content.transform, position);
            dummy.tag = Tags[Codes.IndexOf(token[0])];
            dummies.Add(dummy.transform);
            // Each 'a' token adds one slot to typeOfAdvancedPickups, which is filled with the
            // default PickupType.
            if (token[0] == 'a')
                advancedPickups++;
        }
        return Add<LevelContent>(content, "contentDummies", dummies.ToArray(), "typeOfAdvancedPickups", new PickupType[advancedPickups]);
    }

    /// <summary>Three sequences of two contents each, so a free one is always left to start.</summary>
    static ContentSequence[] Sequences(string name, LevelContent[] contents)
    {
        // Integer division pairs the contents: 6 gives 3 sequences of (0, 1), (2, 3) and (4, 5).
        // With an odd length the last content is left out.
        ContentSequence[] sequences = new ContentSequence[contents.Length / 2];
        for (int i = 0; i < sequences.Length; i++)
            sequences[i] = new ContentSequence { name = name + i, levelContents = new[] { contents[2 * i], contents[2 * i + 1] } };
        return sequences;
    }

    static void Pool(Transform poolManager, int index, Poolable prefab, int count)
    {
        // The prefab is made before the pool refers to it. Each pool object sits at z 20 times its
        // index under the pool manager.
        Engine.MakePrefab(prefab.gameObject);
        Add<GameObjectPoolController>(Obj(prefab.name + "Pool", poolManager, new Vector3(0f, 0f, index * 20f)),
            "prefab", prefab, "numInPool", count, "onPoolEmpty", 0);
    }
    #endregion

    #region Content elements
    static T Element<T>(string name, Vector3 size) where T : ContentElement
    {
        GameObject go = Obj(name);
        // The tag is the object's name, so that name must also exist as a tag.
        go.tag = name;
        Look(go);
        // The collider is centred at half its height, so it rests on the ground. For example,
        // SolidObstacle is 1.5 high, centred at 0.75, and spans y 0 to 1.5.
        Add<BoxCollider>(go, "isTrigger", true, "center", new Vector3(0f, size.y / 2f, 0f), "size", size);
        return go.AddComponent<T>();
    }

    static StudPickup StudPickupPrefab()
    {
        GameObject stud = Obj("StudPickup");
        stud.tag = "StudPickup";
        // A radius of 0.6 centred 0.6 up makes the sphere touch the ground.
        Add<SphereCollider>(stud, "isTrigger", true, "center", new Vector3(0f, 0.6f, 0f), "radius", 0.6f);
        Transform bobbing = Obj("Bobbing", stud.transform, new Vector3(0f, 0.6f, 0f)).transform;
        Transform rotation = Obj("Rotation", bobbing).transform;
        // Rotation and the glow root are both children of the bobbing transform. The glow bobs
        // with the stud but does not turn with the rotation.
        Transform glowRoot = Obj("GlowRoot", bobbing).transform;
        Transform glow = Obj("Glow", glowRoot).transform;
        return Add<StudPickup>(stud, "studType", StudType.Silver, "studMeshes", new[] { new Mesh() }, "bobbingTransform", bobbing,
            "rotationTransform", rotation, "glowRootTransform", glowRoot, "glowTransform", glow,
            "bobbingAmplitude", 0.2f, "bobbingFrequence", 3f, "rotatingDegreesPreSecond", 180f,
            "studRenderer", Look(rotation.gameObject), "glowRenderer", Look(glow.gameObject));
    }

    /// <summary>An ammo or blueprint pickup: a visual per character's ammo and per blueprint type.</summary>
    static Pickup PickupPrefab()
    {
        GameObject pickup = Obj("Pickup");
        pickup.tag = "Pickup";
        Add<SphereCollider>(pickup, "isTrigger", true, "center", new Vector3(0f, 0.8f, 0f), "radius", 0.8f);
        Transform bobbing = Obj("Bobbing", pickup.transform, new Vector3(0f, 0.8f, 0f)).transform;
        Transform rotation = Obj("Rotation", bobbing).transform;
        GameObject cloud = Obj("CloudOfStuds", bobbing);
        cloud.SetActive(false);
        PickupAmmo[] ammo = new PickupAmmo[Everyone.Length];
        // The ammo visuals follow Everyone's order and sit under the rotation transform, so they
        // spin. The cloud of studs starts hidden.
        for (int i = 0; i < ammo.Length; i++)
            ammo[i] = Add<PickupAmmo>(Variant("Ammo" + Everyone[i], rotation), "characterRelation", Everyone[i]);
        PickupBlueprint[] blueprints =
        {
            Add<PickupBlueprint>(Variant("BlueprintCharacter", rotation), "blueprintType", BlueprintType.Character),
            Add<PickupBlueprint>(Variant("BlueprintHologram", rotation), "blueprintType", BlueprintType.Hologram),
        };
        return Add<Pickup>(pickup, "bobbingTransform", bobbing, "rotationTransform", rotation,
            "glowRootTransform", Obj("GlowRoot", bobbing).transform, "bobbingAmplitude", 0.2f, "bobbingFrequence", 3f,
            "rotatingDegreesPreSecond", 90f, "cloudOfStuds", cloud, "ammoTypes", ammo, "blueprints", blueprints);
    }

    static GameObject Variant(string name, Transform parent)
    {
        // The variant object stays active while only its visual child starts inactive.
        GameObject variant = Obj(name, parent);
        GameObject visual = Obj(name + "Visual", variant.transform);
        Look(visual);
        visual.SetActive(false);
        return variant;
    }

    static PileOfBricks PileOfBricksPrefab()
    {
        GameObject pile = Obj("PileOfBricks");
        pile.tag = "PileOfBricks";
        Look(pile);
        // Lifted off the road: a pile goes off on any collider it touches.
        BoxCollider box = Add<BoxCollider>(pile, "isTrigger", true, "center", new Vector3(0f, 0.7f, 0f), "size", new Vector3(1.6f, 1.2f, 1.2f));
        GameObject bricks = Obj("FlyingBricks", pile.transform);
        // The brick particles neither loop nor play on awake.
        return Add<PileOfBricks>(pile, "meshFilter", pile, "meshRenderer", pile, "collider", box,
            "particlesOnCollision", Add<ParticleSystem>(bricks, "loop", false, "playOnAwake", false, "duration", 1f));
    }

    static PassiveObstacle Cone(string name, bool withRigidbody)
    {
        // Element tags the cone with its own name, for example "TestCone", and the next line
        // replaces that with PassiveObstacle.
        PassiveObstacle cone = Element<PassiveObstacle>(name, new Vector3(0.6f, 0.8f, 0.6f));
        cone.gameObject.tag = "PassiveObstacle";
        Set(cone, "meshFilter", cone.gameObject, "meshRenderer", cone.gameObject);
        // Only the test cone gets a rigidbody and is turned into a prefab here. The pooled cone
        // becomes a prefab later inside Pool.
        if (withRigidbody)
        {
            cone.gameObject.AddComponent<Rigidbody>();
            Engine.MakePrefab(cone.gameObject);
        }
        return cone;
    }

    /// <summary>A hero's car that cuts in front of the player and shows a stop sign.</summary>
    static BlockingHero BlockingHeroPrefab()
    {
        GameObject hero = Obj("BlockingHero");
        hero.tag = "BlockingHero";
        // The outer trigger is 7 wide and spans the lanes. The inner collider on the car carries a
        // SolidObstacle.
        Add<BoxCollider>(hero, "isTrigger", true, "center", new Vector3(0f, 1f, 0f), "size", new Vector3(7f, 2f, 2f));
        GameObject car = Obj("BlockingHeroCar", hero.transform);
        Look(car);
        GameObject obstacle = Obj("BlockingHeroObstacle", car.transform);
        Add<BoxCollider>(obstacle, "isTrigger", true, "center", new Vector3(0f, 0.75f, 0f), "size", new Vector3(1.6f, 1.5f, 2f));
        CharacterName[] heroes = { CharacterName.Batman, CharacterName.Robin, CharacterName.TheFlash };
        // Only the three heroes ride in this car, on the AI host.
        CharacterManager characters = Managers(hero, car.transform, "Blocking", CharacterHost.AI, heroes, out AnimationManager animation);
        Animator[] signs = Signs("BlockingSign", car.transform);
        return Add<BlockingHero>(hero, "animationManager", animation, "characterManager", characters, "carTransform", car.transform,
            "throwOrigin", Obj("BlockingHeroThrowOrigin", car.transform, new Vector3(0f, 1f, 0f)).transform,
            "directionTransform", Obj("BlockingHeroDirection", hero.transform).transform, "drivingCurve", Rise(),
            "solidObstacleChild", obstacle.AddComponent<SolidObstacle>(), "propAnimators", signs);
    }
    #endregion

    #region Cars and characters
    static GameObject Body(string name, Transform parent, Vector3 position, string tag, int layer)
    {
        GameObject body = Obj(name, parent, position);
        body.tag = tag;
        body.layer = layer;
        // The collider is 3 high and centred 1.5 up, so the body's collider rests on the ground.
        Add<BoxCollider>(body, "center", new Vector3(0f, 1.5f, 0f), "size", new Vector3(2f, 3f, 3f));
        return body;
    }

    /// <summary>A car's AnimationManager and its CharacterManager (of a Crew on seat), each pointing at the other.</summary>
    static CharacterManager Managers(GameObject car, Transform seat, string prefix, CharacterHost host, CharacterName[] names,
        out AnimationManager animation)
    {
        // The AnimationManager is added first so the CharacterManager can take it. The link back
        // is set afterwards, so each points at the other.
        animation = car.AddComponent<AnimationManager>();
        CharacterManager characters = Add<CharacterManager>(car, "characters", Crew(seat, prefix, host, names), "animationManager", animation);
        Set(animation, "characterManager", characters);
        return characters;
    }

    /// <summary>
    /// Each character with its animator (and the AniEventHandler its events call) on a child, two
    /// props that its animator shows and hides, and a flame; all start hidden until CharacterManager
    /// selects one.
    /// </summary>
    static Character[] Crew(Transform parent, string prefix, CharacterHost host, CharacterName[] names)
    {
        Character[] crew = new Character[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Each name is the prefix followed by the character's name, for example "Player" and
            // Batman give "PlayerBatman".
            string name = prefix + names[i];
            GameObject character = Obj(name, parent);
            GameObject model = Obj(name + "Model", character.transform);
            Animator animator = Add<Animator>(model, "runtimeAnimatorController", CharacterAnimators.Controller(names[i]));
            Add<AniEventHandler>(model, "sfxCategory", SfxCategory.Car);
            GameObject flame = Obj(name + "Flame", character.transform, new Vector3(0f, 0.5f, -1.5f));
            Look(flame);
            // A character counts as a Hero when its value is at most TheFlash's, and otherwise as
            // Villain2. Its two props sit at (0.3, 1, 0) with their renderers disabled, and its
            // flame sits 0.5 up and 1.5 back.
            crew[i] = Add<Character>(character, "characterHost", host, "characterName", names[i],
                "characterType", names[i] <= CharacterName.TheFlash ? CharacterType.Hero : CharacterType.Villain2,
                "characterAnim", animator, "characterProps", new[] { Prop(name + "Prop0", model.transform), Prop(name + "Prop1", model.transform) },
                "carFlames", new[] { flame });
            character.SetActive(false);
        }
        return crew;
    }

    static GameObject Prop(string name, Transform parent)
    {
        GameObject prop = Obj(name, parent, new Vector3(0.3f, 1f, 0f));
        Look(prop).enabled = false;
        return prop;
    }

    /// <summary>A hero's stop sign per hero, hidden until its ShowSign trigger.</summary>
    static Animator[] Signs(string prefix, Transform parent)
    {
        Animator[] signs = new Animator[3];
        // The sign order is Batman, TheFlash, Robin, which differs from Everyone's order.
        string[] heroes = { "Batman", "TheFlash", "Robin" };
        for (int i = 0; i < signs.Length; i++)
            signs[i] = SignAnimator(prefix + heroes[i], parent);
        return signs;
    }

    static Animator SignAnimator(string name, Transform parent)
    {
        // Each sign gets its own controller with a Hidden state and a ShowSign trigger.
        AnimatorControllerStandIn controller = TriggerController(name, "Hidden", "ShowSign");
        GameObject sign = Obj(name, parent, new Vector3(0f, 2f, 0f));
        Look(sign);
        return Add<Animator>(sign, "runtimeAnimatorController", controller);
    }
    #endregion

    #region GUI
    static Image Img(string name, Transform parent, float x = 0f, float y = 0f)
    {
        // The sprite is named after the object, and x and y default to the parent's centre.
        return Add<Image>(Ui(name, parent, new Vector3(x, y, 0f)), "sprite", new Sprite(name));
    }

    static Text Txt(string name, Transform parent, string text)
    {
        return Add<Text>(Ui(name, parent), "text", text);
    }

    static Button Btn(string name, Transform parent, float x, float y)
    {
        // A button is an Img with a Button component added to the same object.
        return Img(name, parent, x, y).gameObject.AddComponent<Button>();
    }

    /// <summary>A counter panel that slides in from the left edge while its count changes.</summary>
    static UIShowHide Panel(string name, Transform parent, float y, out Image icon, out Text text)
    {
        // The panel starts at its hide position, x -800. Its show position, x -560, is 240 to the
        // right. The trail moves to +60 on entering and to -60 on leaving.
        GameObject panel = Ui(name + "Collected", parent, new Vector3(-800f, y, 0f));
        icon = Img(name + "Icon", panel.transform, -40f);
        text = Txt(name, panel.transform, "0");
        return Add<UIShowHide>(panel, "trailTransform", Ui(name + "Trail", panel.transform).transform,
            "trailOnEnterTarget", new Vector3(60f, 0f, 0f), "trailOnExitTarget", new Vector3(-60f, 0f, 0f),
            "splashTransform", Img(name + "Splash", panel.transform).transform, "textBackground", Img(name + "TextBackground", panel.transform).transform,
            "showPosition", new Vector3(-560f, y, 0f), "hidePosition", new Vector3(-800f, y, 0f), "speed", 4f);
    }

    /// <summary>A row of health points: HealthGUIManager fills the first child.</summary>
    static GameObject Health(string name, Transform pivot)
    {
        GameObject health = Ui(name, pivot);
        Ui(name + "Points", health.transform);
        // The health row starts inactive.
        health.SetActive(false);
        return health;
    }

    static Sprite[] Sprites(string name, int count)
    {
        // The sprites are named name0 to name(count - 1). For example, Sprites("Stud", 4) gives
        // Stud0 to Stud3.
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite(name + i);
        return sprites;
    }
    #endregion

    #region Placeholder art
    static Color[] Fill(Color color, int count)
    {
        Color[] colors = new Color[count];
        for (int i = 0; i < count; i++)
            colors[i] = color;
        return colors;
    }

    /// <summary>Up to 1 and back to 0: a boost, a shake, a press.</summary>
    static AnimationCurve Bump()
    {
        // The curve peaks at 0.25: it rises over the first quarter and falls over the remaining
        // three quarters, so it is 1 at 0.25 and 0.5 at about 0.625.
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(1f, 0f));
    }
    #endregion
}
