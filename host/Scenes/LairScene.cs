/*
 * Builds the lair scene in one call. Build first creates the price manager, camera and stage
 * manager. It then creates three stages offset along x (the machine at 0, the bling at 12, the
 * cinema at -12), then the vehicle, and last the canvas with the piggy bank and the platform
 * lever. The order matters: the stage manager exists before any Stage call parents to it, and the
 * start node exists before Vehicle places the car on it. stageManager.vehicle is also assigned
 * before AniTest and the lever's listener read it. Bling, PriceTag and Vehicle build the repeated
 * parts, and LairController gives all six characters one shared animator controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;
using Anim = LairAnimationManager.LairAnimationType;

/// <summary>
/// Builds the Lair scene as the Unity editor would have saved it: the stage manager with the lair
/// camera, three stages (the conflict machine, the bling, the cinema), the vehicle with its six
/// characters and platform, the piggy bank canvas and the container shown in AppState.Lair.
/// </summary>
public static class LairScene
{
    public static void Build()
    {
        GameObject sceneController = Obj("LairSceneController");
        // The bling prices are 250 for the disco ball, 500 for the ball pit, 750 for the dance
        // floor and 1000 for the hamster wheel.
        Add<PriceManager>(Obj("PriceManager"), "ballPitPrice", 500, "discoBallPrice", 250, "discoFloorPrice", 750, "hamsterWheelPrice", 1000);

        GameObject cameraObj = Obj("LairCamera", null, new Vector3(0f, 8f, -14f));
        // The camera sits at (0, 8, -14) and is turned toward the world origin, where the machine
        // stage is placed.
        cameraObj.transform.LookAt(Vector3.zero);
        Camera lairCamera = cameraObj.AddComponent<Camera>();
        GameObject stageManagerObj = Obj("LairStageManager");
        // The stage manager must exist before any Stage call, because each stage is parented under
        // it and given it.
        LairStageManager stageManager = Add<LairStageManager>(stageManagerObj, "lairCamera", lairCamera);
        Add<LairSceneController>(sceneController, "stageManager", stageManager);

        // Stage of the conflict machine (built by ConflictMachineNode) and the vehicle's starting node.
        Transform machineStage = Stage("StageMachine", Vector3.zero, stageManager);
        // The start node sits at (0, 0, -4) on the machine stage. Vehicle later reads its world
        // position to place the car.
        LairNodeController startNode = Add<LairNodeController>(Obj("StartNode", machineStage, new Vector3(0f, 0f, -4f)));
        ConflictMachineNode.Build(machineStage);

        // Stage of the bling that price tags buy.
        Transform blingStage = Stage("StageBling", new Vector3(12f, 0f, 0f), stageManager);

        LairBallPitController ballPit = Bling<LairBallPitController>("BallPit", blingStage, new Vector3(-3f, 0f, 4f), Anim.BallPitJumpIn, true);
        // The balls sit 0.3 above the pit. Their animator's bool is named BallJump, and setting it
        // true moves them into the BallJump state.
        GameObject balls = Model("Balls", ballPit.transform, new Vector3(0f, 0.3f, 0f));
        Animator ballJump = balls.AddComponent<Animator>();
        ballJump.runtimeAnimatorController = BoolController("BallPit", "BallJump");
        // ballpitObjects pairs the model that Bling made, read back through Get, with the balls.
        // The fly-to stage is the LairStageController that Stage added to the machine stage.
        Set(ballPit, "ballPitAnchor", Obj("BallPitAnchor", ballPit.transform, new Vector3(0f, 0.5f, 0f)).transform,
            "ballPitBottomAnchor", Obj("BallPitBottomAnchor", ballPit.transform).transform,
            "ballPitFlyAwayAnchor", Obj("BallPitFlyAwayAnchor", ballPit.transform, new Vector3(0f, 4f, 0f)).transform,
            "ballPitFlyToStage", machineStage.GetComponent<LairStageController>(),
            "ballpitObjects", new object[] { Get(ballPit, "model"), balls }, "ballpitAnimator", ballJump);

        LairDiscoBallController discoBall = Bling<LairDiscoBallController>("DiscoBall", blingStage, new Vector3(3f, 0f, 4f), Anim.PaddleBallIdle, true);
        Set(discoBall, "discoBallObj", Model("DiscoBallMirror", discoBall.transform, new Vector3(0f, 3f, 0f)));

        LairDanceFloorController danceFloor = Bling<LairDanceFloorController>("DanceFloor", blingStage, new Vector3(-3f, 0f, -2f), Anim.Dance, true);
        object[] tiles = new object[4];
        for (int i = 0; i < tiles.Length; i++)
        {
            // The tiles form a 2x2 grid. i % 2 picks x and integer i / 2 picks z: i=0 gives (-0.5,
            // -0.5), i=1 gives (0.5, -0.5), i=2 gives (-0.5, 0.5) and i=3 gives (0.5, 0.5).
            tiles[i] = Obj("FloorTile" + i, danceFloor.transform, new Vector3(i % 2 - 0.5f, 0f, i / 2 - 0.5f));
            Model("Tile", ((GameObject)tiles[i]).transform, Vector3.zero);
        }
        GameObject danceBall = Model("DanceFloorBall", danceFloor.transform, new Vector3(0f, 3f, 0f));
        Set(danceFloor, "floorTiles", tiles, "discoBallTransform", danceBall.transform,
            "discoBallLightShaftsTransform", Obj("LightShafts", danceBall.transform).transform,
            "discoBallUnlockEffectAnchor", Obj("DanceFloorBallEffectAnchor", danceFloor.transform, new Vector3(0f, 3f, 0f)).transform);

        LairHamsterWheelController hamsterWheel = Bling<LairHamsterWheelController>("HamsterWheel", blingStage, new Vector3(3f, 0f, -2f), Anim.HamsterWheel, true);
        // The hamster wheel's objects are the model that Bling made plus the stand.
        Set(hamsterWheel, "hamsterWheelObjs", new object[] { Get(hamsterWheel, "model"), Model("WheelStand", hamsterWheel.transform, Vector3.zero) });

        // Stage of the cinema: it has no price and no box collider, so it is always open.
        Transform cinemaStage = Stage("StageCinema", new Vector3(-12f, 0f, 0f), stageManager);
        // Because priced is false, the cinema gets a sphere collider of radius 1.5, a null price
        // tag prefab and no marker.
        LairCinemaController cinema = Bling<LairCinemaController>("Cinema", cinemaStage, new Vector3(0f, 0f, 4f), Anim.TurnRight180, false);
        object[] eaters = new object[6];
        // The eaters are named after CharacterName values 1 to 6 and spaced one unit apart: i=0
        // sits at x -2.5 and i=5 at x 2.5.
        for (int i = 0; i < eaters.Length; i++)
            eaters[i] = Model("PopcornEater" + (CharacterName)(i + 1), cinema.transform, new Vector3(i - 2.5f, 0.5f, 1.5f));
        Add<LairCinema>(Obj("LairCinema", cinema.transform), "popcornEaters", eaters);

        // The vehicle is built after the start node exists, and it must be assigned before AniTest
        // below and the lever listener read it.
        stageManager.vehicle = Vehicle(startNode);
        Add<AniTest>(Obj("AniTest"), "aniManager", stageManager.vehicle.GetComponent<LairAnimationManager>());

        // The piggy bank and the container that shows the canvas and camera in AppState.Lair.
        GameObject canvas = Obj("LairCanvas");
        canvas.AddComponent<Canvas>();
        GameObject piggyBank = Obj("PiggyBank", canvas.transform);
        piggyBank.AddComponent<Image>();
        GameObject count = Obj("PiggyBankCount", piggyBank.transform);
        Add<LairUIPiggyBankController>(piggyBank, "countText", count.AddComponent<Text>());
        // The platform lever: pulled to the bottom it swaps the character, and it re-arms back at the top, where it
        // rests: grabbed, it reports that value, and released, it springs back to it.
        GameObject leverObject = Obj("PlatformLever", canvas.transform);
        // The lever's rect is 100 wide and 300 tall.
        leverObject.AddComponent<RectTransform>().sizeDelta = new Vector2(100f, 300f);
        Slider lever = Add<Slider>(leverObject, "direction", Slider.Direction.TopToBottom);
        LairVehicleController vehicle = stageManager.vehicle;
        // The lambda captures the local vehicle, which is already set at this point.
        lever.onValueChanged.AddListener(value => vehicle.MoveDownSuperHero(value));
        EventTrigger leverTrigger = leverObject.AddComponent<EventTrigger>();
        // The two trigger entries are read back by index 0 and 1, so PointerDown must stay first
        // and PointerUp second.
        leverTrigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerDown });
        // On PointerDown the current value is re-sent. The slider fires onValueChanged by itself
        // only when the value changes, so a press without movement would otherwise report nothing.
        leverTrigger.triggers[0].callback.AddListener(data => lever.onValueChanged.Invoke(lever.value));
        leverTrigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerUp });
        // Setting value to 0 fires onValueChanged when the value was not already 0, so the vehicle
        // also hears the return to the top.
        leverTrigger.triggers[1].callback.AddListener(data => lever.value = 0f);
        // The container holds only this canvas and the lair camera, tied to AppState.Lair.
        Add<SceneCamerasAndCanvasesContainer>(Obj("LairCamerasAndCanvases"), "associatedAppState", AppState.Lair,
            "canvasObjects", new object[] { canvas }, "cameras", new object[] { lairCamera });
    }

    static Transform Stage(string name, Vector3 position, LairStageManager stageManager)
    {
        // Each stage is a child of the stage manager, placed at the given local position, and
        // carries a LairStageController that points back at the manager.
        GameObject stage = Obj(name, stageManager.transform, position);
        Add<LairStageController>(stage, "stageManager", stageManager);
        return stage.transform;
    }

    static GameObject Model(string name, Transform parent, Vector3 position)
    {
        // Makes an object under parent at the given local position and gives it the default Look.
        GameObject go = Obj(name, parent, position);
        Look(go);
        return go;
    }

    /// <summary>
    /// A decoration node: tap collider (a box one follows the unlock), model, vehicle anchor, unlock
    /// effect and, when priced, its own price tag and a marker that shows once it is unlocked.
    /// </summary>
    static T Bling<T>(string name, Transform stage, Vector3 position, Anim vehicleAnimation, bool priced) where T : LairBlingController
    {
        GameObject go = Obj(name, stage, position);
        // Only priced decides which collider is used. With priced false, the bling also gets no
        // price tag and no marker below.
        if (priced)
            Add<BoxCollider>(go, "size", new Vector3(3f, 3f, 3f));
        else
            Add<SphereCollider>(go, "radius", 1.5f);
        // Each bling gets its own unlock-effect prefab, named after it and made with no parent.
        GameObject effect = Obj(name + "UnlockEffect");
        Engine.MakePrefab(effect);
        // The vehicle anchor sits 2.5 units toward -z of the bling.
        GameObject anchor = Obj(name + "Anchor", go.transform, new Vector3(0f, 0f, -2.5f));
        // The unlocked and locked materials are looked up by the bling's own name, for example
        // BallPitUnlocked and BallPitLocked.
        T bling = Add<T>(go, "model", Model(name + "Model", go.transform, Vector3.zero), "unlockEffect", effect,
            "unlockEffectAnchor", Obj(name + "EffectAnchor", go.transform, Vector3.up).transform,
            "priceTagPrefab", priced ? PriceTag(name + "PriceTag") : null,
            "priceTagParent", Obj(name + "PriceTagParent", go.transform, new Vector3(0f, 2.5f, 0f)).transform,
            "vehicleAnimation", vehicleAnimation, "_vehicleAnchor", anchor.transform,
            "blingUnlockedMaterial", Mat(name + "Unlocked"), "blingLockedMaterial", Mat(name + "Locked"));
        if (priced)
        {
            // Where the price tag was: a 2D marker shown once the bling is bought.
            GameObject marker = Obj(name + "Marker", go.transform, new Vector3(0f, 2.5f, 0f));
            // The marker sits at the same local height, 2.5, as the price tag parent.
            Add<SpriteRenderer>(marker, "sprite", new Sprite(name + "Marker"));
            marker.AddComponent<BoxCollider2D>();
            // Get reads blingType from the component created just above, so this line must come
            // after Add<T>.
            Add<IsBlingUnlockedToggleController>(marker, "blingType", Get(bling, "blingType"));
        }
        return bling;
    }

    /// <summary>A world-space price tag prefab; each bling has its own, so a clone's name tells which one it is.</summary>
    static LairBlingPriceTagController PriceTag(string name)
    {
        GameObject tag = Obj(name);
        // The tag is a world-space canvas, so it sits in the scene above its bling rather than on
        // the screen.
        Add<Canvas>(tag, "renderMode", RenderMode.WorldSpace);
        GameObject price = Obj("Price", tag.transform);
        // The price text is white when the price is affordable and red when it is not.
        LairBlingPriceTagController controller = Add<LairBlingPriceTagController>(tag, "textPrice", price.AddComponent<Text>(),
            "affordableColor", Color.white, "unaffordableColor", Color.red);
        // The tag becomes a prefab only after its text and controller are attached.
        Engine.MakePrefab(tag);
        return controller;
    }

    /// <summary>The vehicle: agent, lair animations with the four special props, the six characters and the platform.</summary>
    static LairVehicleController Vehicle(LairNodeController startNode)
    {
        // The vehicle has no parent and starts at the start node's world position.
        GameObject vehicle = Obj("LairVehicle", null, startNode.transform.position);
        // The agent's speed of 6 equals the controller's drivingSpeed below.
        Add<NavMeshAgent>(vehicle, "speed", 6f, "angularSpeed", 720f);
        GameObject platform = Model("Platform", vehicle.transform, Vector3.zero);
        // The car body sits 0.08 below the vehicle root. All props and characters hang from it.
        Transform carBody = Obj("CarBody", vehicle.transform, new Vector3(0f, -0.08f, 0f)).transform;

        // Even indices make hero props and odd indices make villain props. Substring(9) drops
        // "SillyIdle", so "SillyIdlePaddleBall" gives HeroPaddleBall and VillainPaddleBall, and
        // "SillyIdleBanana" gives HeroBanana and VillainBanana.
        string[] props = { "SillyIdlePaddleBall", "SillyIdlePaddleBall", "SillyIdleBanana", "SillyIdleBanana" };
        object[] specialProps = new object[props.Length];
        for (int i = 0; i < props.Length; i++)
        {
            GameObject prop = Model((i % 2 == 0 ? "Hero" : "Villain") + props[i].Substring(9), carBody, new Vector3(0f, 1f, 0f));
            Animator animator = prop.AddComponent<Animator>();
            // Each prop's bool uses the full prop name, which matches the held-state names in
            // LairController.
            animator.runtimeAnimatorController = BoolController(prop.name, props[i]);
            specialProps[i] = animator;
        }

        // All six characters share this one controller object.
        AnimatorControllerStandIn controller = LairController();
        Material locked = Mat("CharacterLocked");
        object[] characters = new object[6];
        for (int i = 0; i < characters.Length; i++)
        {
            // The casts from i + 1 give CharacterName values 1 to 6. The first three, with i below
            // 3, become heroes and the rest become Villain2.
            CharacterName name = (CharacterName)(i + 1);
            GameObject character = Obj(name.ToString(), carBody);
            Animator animator = character.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            characters[i] = Add<Character>(character, "characterName", name, "characterAnim", animator,
                "characterType", i < 3 ? CharacterType.Hero : CharacterType.Villain2);
            GameObject lockObj = Obj(name + "Lock", character.transform, new Vector3(0f, 2f, 0f));
            lockObj.SetActive(false);
            // The swapper switches the two renderers, car and figure, and the lock object that
            // starts hidden.
            Add<MaterialSwapper>(character, "lockObj", lockObj, "lockedMaterial", locked, "renderers", new object[] {
                Model(name + "Car", character.transform, Vector3.zero), Model(name + "Figure", character.transform, Vector3.up) });
            // Every character starts inactive.
            character.SetActive(false);
        }

        // The animation manager is made first with the props. The character manager then takes it,
        // and the link back is set on the next line, so the two point at each other.
        LairAnimationManager animations = Add<LairAnimationManager>(vehicle, "specialProps", specialProps);
        CharacterManager characterManager = Add<CharacterManager>(vehicle, "characters", characters, "animationManager", animations);
        animations.characterManager = characterManager;
        // The controller gets moveDownDistance 0.5, which it uses when moving the platform down.
        return Add<LairVehicleController>(vehicle, "animationManager", animations, "characterManager", characterManager,
            "carTransform", carBody, "drivingSpeed", 6f, "startingNode", startNode, "transformPlatform", platform.transform,
            "moveDownDistance", 0.5f);
    }

    /// <summary>The lair states of every character's animator, entered by LairAnimationManager's triggers and bools.</summary>
    static AnimatorControllerStandIn LairController()
    {
        AnimatorControllerStandIn c = new AnimatorControllerStandIn("Lair");
        c.Param("Speed", AnimatorControllerParameterType.Float, 0f);
        // Drive is the default state and loops.
        c.AddState("Drive", 1f, trigger: "Default", loop: true);
        c.defaultState = "Drive";
        // A held state is entered while the bool of the same name is true and leads back to Drive.
        // For example, setting EatPopcorn true enters EatPopcorn.
        foreach (string held in new[] { "SillyIdlePaddleBall", "SillyIdleBanana", "EatPopcorn" })
            c.AddState(held, 2f, next: "Drive", loop: true).When(held, true);
        // The looping states are entered by a trigger of their own name and keep looping.
        foreach (string looping in new[] { "HamsterWheel", "Dance" })
            c.AddState(looping, 2f, trigger: looping, loop: true);
        // The one-shot states each last 0.6, are entered by their trigger and then go back to
        // Drive.
        foreach (string once in new[] { "CreateConflict", "PressGoButton", "BallPitJumpIN", "BallPitJumpOUT", "TurnLeft180", "TurnRight180" })
            c.AddState(once, 0.6f, trigger: once, next: "Drive");
        return c;
    }

    /// <summary>A prop or ball animator: shown while its bool holds.</summary>
    static AnimatorControllerStandIn BoolController(string name, string boolName)
    {
        // The controller has two looping states: Rest, and a state named after the bool that is
        // entered while that bool is true and leads back to Rest.
        AnimatorControllerStandIn c = new AnimatorControllerStandIn(name);
        c.AddState("Rest", 1f, loop: true);
        c.AddState(boolName, 1f, next: "Rest", loop: true).When(boolName, true);
        return c;
    }
}
