using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the Cinematics scene as the Unity editor would have saved it: the CinematicManager rig
/// (camera, FOV dummy, conflict specifics, three heroes and three villains, each with a plain
/// controller for the intro and both outros), one cinematic block per location, and the
/// letterbox canvas, all shown for AppState.Cinematic.
/// </summary>
public static class CinematicsScene
{
    const string Intro = "Intro Cinematic", HeroWin = "Outro Cinematic Hero Win", VillainWin = "Outro Cinematic Villain Win";
    const string Shot70 = "Intro Shot 70";

    public static void Build()
    {
        GameObject root = Obj("CinematicManager");
        Animator specificAnimator = Add<Animator>(root, "runtimeAnimatorController", SpecificController());
        GameObject cameraRig = Obj("Cinematic Camera Rig", root.transform, new Vector3(0f, 3f, -10f));
        Camera camera = Add<Camera>(Obj("Cinematic Camera", cameraRig.transform));
        // FBW 32 and a dummy height of 3.9 give a field of view of about 60°.
        Transform fovDummy = Obj("FOV Dummy", root.transform, new Vector3(0f, 3.9f, 0f)).transform;

        // Cinematic blocks: index n is the location 2^n (City, Beach, Park). Each is the first road
        // segment of the chase that follows the intro.
        string[] locations = { "City", "Beach", "Park" };
        GameObject blockRoot = Obj("Cinematic Blocks");
        GameObject[] blocks = new GameObject[3], banks = new GameObject[3], notBanks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            blocks[i] = Obj(locations[i] + " Cinematic Block", blockRoot.transform);
            Add<LevelSegment>(blocks[i], "hook", Obj("Hook", blocks[i].transform, new Vector3(0f, 0f, 60f)).transform);
            // The chase starts on this road: ground from local z -60 (under the car) to the hook.
            GameObject road = Obj(locations[i] + " Road", blocks[i].transform);
            road.layer = LayerManager.layerGround;
            road.AddComponent<Ramp>();
            Add<BoxCollider>(road, "center", new Vector3(0f, -0.5f, 0f), "size", new Vector3(8f, 1f, 120f));
            banks[i] = Obj(locations[i] + " Bank", blocks[i].transform, new Vector3(12f, 0f, 20f));
            notBanks[i] = Obj(locations[i] + " Not Bank", blocks[i].transform, new Vector3(12f, 0f, 20f));
            blocks[i].SetActive(false);
        }

        // Conflict specifics: index n is the conflict 2^n, each with its shot-10 effect.
        GameObject specifics = Obj("Specifics", root.transform);
        GameObject bankRobbery = Obj("Bank Robbery Specifics", specifics.transform);
        GameObject iceCreamHeist = Obj("Ice Cream Heist Specifics", specifics.transform);
        GameObject treeDestruction = Obj("Tree Destruction Specifics", specifics.transform);
        GameObject[] trees = { Hidden("Tree 1", treeDestruction.transform), Hidden("Tree 2", treeDestruction.transform), Hidden("Tree 3", treeDestruction.transform) };
        GameObject treeFallEffect = Hidden("Tree Fall Effect", treeDestruction.transform);
        Add<ParticleSystem>(treeFallEffect, "loop", false, "duration", 1.5f);

        Material propMaterial = Mat();
        GameObject[] heroChars = new GameObject[3], heroCars = new GameObject[3], heroProps = new GameObject[3];
        GameObject[] villainChars = new GameObject[3], villainCars = new GameObject[3], villainProps = new GameObject[3];
        Animator[] heroAnimators =
        {
            Rig(root, "Batman", "Batmobile", "Batarang", Controller("Batman", new BatmanShowBatarang(), new HideBatmanCharAndCar()), 0, heroChars, heroCars, heroProps),
            Rig(root, "Robin", "Robin Car", "Grappling Hook", Controller("Robin", new RobinShowGrapplingHook(), new HideRobinCharAndCar()), 1, heroChars, heroCars, heroProps),
            Rig(root, "The Flash", "Flash Car", "Energy Drink", Controller("The Flash", new TheFlashShowEnergyDrink(), new HideTheFlashCharAndCar()), 2, heroChars, heroCars, heroProps),
        };
        Animator[] villainAnimators =
        {
            Rig(root, "Bane", "Bane Truck", "TNT", Controller("Bane", new BaneShowTNT(), null), 0, villainChars, villainCars, villainProps),
            Rig(root, "Catwoman", "Catwoman Car", "Milk Carton", Controller("Catwoman", new CatwomanShowMilkCarton(), null), 1, villainChars, villainCars, villainProps),
            Rig(root, "Cpt Cold", "Cpt Cold Car", "Ice Ray Gun", Controller("Cpt Cold", new CptColdShowIceRayGun(), null), 2, villainChars, villainCars, villainProps),
        };

        Add<CinematicManager>(root,
            "cinematicsCamera", camera, "fOVDummy", fovDummy, "FBW", 32f,
            "cinematicBlocks", blocks, "cinematicBanks", banks, "cinematicNotBanks", notBanks,
            "bankRobberyDiamond", Hidden("Diamond", bankRobbery.transform),
            "iceCreamHeistIceCreamCone", Hidden("Ice Cream Cone", iceCreamHeist.transform),
            "iceCreamHeistTruck", Hidden("Ice Cream Truck", iceCreamHeist.transform),
            "treeDestructionTrees", trees,
            "outroBroom", Hidden("Outro Broom", root.transform),
            "specificCinematicAnimator", specificAnimator,
            "specificsGameObjects", new[] { bankRobbery, iceCreamHeist, treeDestruction },
            "introSpecificShot10Effects", new[] { Effect("Shot 10 Bank Blast", bankRobbery), Effect("Shot 10 Ice Cream Splash", iceCreamHeist), Effect("Shot 10 Falling Leaves", treeDestruction) },
            "heroAnimators", heroAnimators, "heroes", heroAnimators, "heroChars", heroChars, "heroCars", heroCars,
            "batmansBatarang", heroProps[0], "robinsGrapplingHook", heroProps[1], "theFlashsEnergyDring", heroProps[2],
            "villainAnimators", villainAnimators, "villains", villainAnimators,
            "banesTNT", villainProps[0], "catwomansMilkCarton", villainProps[1], "cptColdsIceRayGun", villainProps[2],
            "treeFallEffect", treeFallEffect, "treeFallEffectDummy", Obj("Tree Fall Effect Dummy", treeDestruction.transform, new Vector3(6f, 0f, 30f)).transform,
            "heroWinEndColor", new[] { new Color(0.1f, 0.1f, 0.2f), new Color(0.8f, 0.1f, 0.1f), new Color(0.9f, 0.2f, 0f) },
            "heroMainPropMaterial", propMaterial,
            "villainShot70StartPos", new Vector3(0f, 0f, -12f),
            "transitionCurve", Rise());

        // Letterbox bars start off screen; the black panel covers the intro's first frame.
        GameObject canvas = Obj("Cinematic Canvas");
        Add<Canvas>(canvas);
        Add<CinematicGUIManager>(canvas,
            "topBar", Ui("Top Bar", canvas, new Vector3(0f, 410f, 0f)).transform,
            "bottomBar", Ui("Bottom Bar", canvas, new Vector3(0f, -410f, 0f)).transform,
            "fullScreenBlackPanel", Ui("Black Panel", canvas, Vector3.zero, false));

        Add<SceneCamerasAndCanvasesContainer>(Obj("Cinematic Cameras And Canvases"),
            "associatedAppState", AppState.Cinematic, "canvasObjects", new[] { canvas }, "cameras", new[] { camera });
    }

    /// <summary>
    /// The conflict animator on the CinematicManager: shot 10 stages the conflict and fires its
    /// effect, shot 70 hands over to the chase cars, and each outro ends with the broom wipe.
    /// </summary>
    static AnimatorControllerStandIn SpecificController()
    {
        AnimatorControllerStandIn c = new AnimatorControllerStandIn("Cinematic Specific");
        c.AddState("Idle", 1f, loop: true);
        StateMachineBehaviour[][] conflictProps =
        {
            new StateMachineBehaviour[] { new BankRobberyShowDiamond() },
            new StateMachineBehaviour[] { new IceCreamHeistShowIceCreamCone(), new ToggleIceCreamTruck { onExitToggle = false } },
            new StateMachineBehaviour[] { new ToggleTreeDestructionTrees { onExitToggle = false } },
        };
        for (int i = 0; i < 3; i++)
        {
            c.AddState("Intro Shot 10 Conflict " + (1 << i), 4f, Intro, Shot70, false, conflictProps[i])
                .When("Conflict", 1 << i)
                .With(Sfx("cinematic_impact", 2f))
                .Event(2f, "TriggerIntroSpecificShot10Effect", i);
        }
        c.AddState(Shot70, 2f, next: "Intro Over", behaviours: new ShowGameOpponent())
            .With(Sfx("cinematic_whoosh", 0f))
            .Event(1.5f, "HideBlackBars");
        c.AddState("Intro Over", 1f, behaviours: new IntroOver());
        c.AddState(HeroWin, 3f, HeroWin, "Outro Broom");
        c.AddState(VillainWin, 3f, VillainWin, "Outro Broom");
        c.AddState("Outro Broom", 1f, next: "Outro Over", behaviours: new OutroShowBroom()).With(Sfx("cinematic_whoosh", 0f));
        c.AddState("Outro Over", 1f, behaviours: new OutroOver());
        return c;
    }

    /// <summary>
    /// A hero's or villain's controller: the intro shows the prop; a hero's character and car are
    /// off screen while the conflict's shot 10 plays (back when it ends); the winner shows the
    /// prop in its outro. Villains have no hideCharAndCar.
    /// </summary>
    static AnimatorControllerStandIn Controller(string name, StateMachineBehaviour showProp, StateMachineBehaviour hideCharAndCar)
    {
        bool hero = hideCharAndCar != null;
        AnimatorControllerStandIn c = new AnimatorControllerStandIn(name);
        c.AddState("Idle", 1f, loop: true);
        c.AddState(Intro, 2f, Intro, "Intro Shot 10", false, showProp);
        AnimatorStateStandIn shot10 = c.AddState("Intro Shot 10", 2f, next: Shot70);
        if (hero)
            shot10.With(hideCharAndCar);
        c.AddState(Shot70, 3f);
        c.AddState(HeroWin, 3f, HeroWin).With(hero ? showProp : Sfx("cinematic_impact", 1f));
        c.AddState(VillainWin, 3f, VillainWin).With(hero ? Sfx("cinematic_impact", 1f) : showProp);
        return c;
    }

    static SfxTrigger Sfx(string group, float delay)
    {
        return new SfxTrigger { OnEnterAudio = group, useDelay = delay > 0f, delay = delay };
    }

    /// <summary>A character's rig: its animator above the character (holding the prop) and its car.</summary>
    static Animator Rig(GameObject root, string name, string car, string prop, AnimatorControllerStandIn controller, int i,
        GameObject[] chars, GameObject[] cars, GameObject[] props)
    {
        GameObject rig = Obj(name + " Cinematic", root.transform);
        chars[i] = Obj(name, rig.transform);
        cars[i] = Obj(car, rig.transform);
        props[i] = Hidden(prop, chars[i].transform);
        Animator animator = Add<Animator>(rig, "runtimeAnimatorController", controller);
        rig.SetActive(false);
        return animator;
    }

    static CinematicEffect Effect(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent.transform);
        Add<ParticleSystem>(go, "loop", false, "playOnAwake", false, "duration", 2f);
        return Add<CinematicEffect>(go);
    }

    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    static GameObject Ui(string name, GameObject canvas, Vector3 position, bool active = true)
    {
        GameObject go = Obj(name, canvas.transform);
        Add<Image>(go, "color", new Color(0f, 0f, 0f));
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }
}
