/*
 * Builds the character set selection screen. Three character sets stand side by side and one
 * camera films them into a render texture, which a RawImage on the overlay canvas shows. The
 * canvas also holds the lever slider, the enter button, the settings button with its sliding
 * overlay of policy buttons, and a hidden legal container. The manager, LegalController and scene
 * container are added last, since they take references to everything built above. The lever's
 * EventTrigger entries are attached only after the manager exists, because their callbacks set its
 * HandleIsSelected flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>Builds the CharacterSetSelection scene as the Unity editor would have saved it.</summary>
public static class CharacterSetSelectionScene
{
    public static void Build()
    {
        // 1024×1024 with a 16-bit depth buffer; the same texture is the camera's target, the
        // RawImage's texture and the manager's characterRenderTexture.
        RenderTexture renderTexture = new RenderTexture(1024, 1024, 16) { name = "CharacterSetsRenderTexture" };

        // The three sets side by side, filmed into the render texture; index 1 (Batman_Catwoman) is
        // in front of the camera first, and a lever pull moves it on to the next.
        GameObject sets = Obj("CharacterSets");
        Camera camera = Add<Camera>(Obj("CharacterSetsCamera", sets.transform, new Vector3(0f, 1.5f, -6f)), "targetTexture", renderTexture);
        // Pair i sits at cameraXPositions[i], so Batman_Catwoman at index 1 is at x 0, straight
        // ahead of the camera at x 0.
        MicrofigPair[] pairs = { MicrofigPair.TheFlash_CptCold, MicrofigPair.Batman_Catwoman, MicrofigPair.Robin_Bane };
        float[] cameraXPositions = { -10f, 0f, 10f };
        CharacterSet[] characterSets = new CharacterSet[pairs.Length];
        for (int i = 0; i < pairs.Length; i++)
        {
            GameObject set = Obj(pairs[i].ToString(), sets.transform, new Vector3(cameraXPositions[i], 0f, 0f));
            // initialPosition records the set's starting local position. Its character animator
            // answers both gag triggers, while each silly animator answers only its own.
            characterSets[i] = Add<CharacterSet>(set, "characterSet", pairs[i], "initialPosition", set.transform.localPosition,
                "characterAnimator", SetAnimator("Characters", set, "SillyBanana", "PaddleBall"),
                "sillyAnimators", new object[] { SetAnimator("SillyBanana", set, "SillyBanana"), SetAnimator("PaddleBall", set, "PaddleBall") });
        }

        // The manager's object: its first child is the canvas that TurnOff hides.
        GameObject root = Obj("CharacterSetSelection");
        // The canvas is the root's first child.
        GameObject canvas = Ui("CharacterSetSelectionCanvas", root.transform);
        Add<Canvas>(canvas, "renderMode", RenderMode.ScreenSpaceOverlay);
        Add<RawImage>(Ui("CharacterSetsView", canvas.transform), "texture", renderTexture);

        // The lever: a slider pulled to the right; its EventTrigger tells the manager when it is held.
        GameObject lever = Ui("Lever", canvas.transform, new Vector3(-164f, -158f, 0f));
        ((RectTransform)lever.transform).sizeDelta = new Vector2(300f, 80f);
        // The slider runs left to right, so pulling the lever means dragging to the right.
        Slider slider = Add<Slider>(lever, "direction", Slider.Direction.LeftToRight);
        // The trigger starts with no entries; the down and up entries are added once the manager
        // exists.
        EventTrigger trigger = lever.AddComponent<EventTrigger>();
        GameObject leverPivot = Ui("LeverPivot", canvas.transform, new Vector3(-164f, -158f, 0f));
        // The pivot shares the lever's position and is turned to 340° about z. Its image sits 120
        // units out along the pivot's y axis, so turning the pivot swings the image around that
        // point.
        leverPivot.transform.localEulerAngles = new Vector3(0f, 0f, 340f);
        Image leverImage = Add<Image>(Ui("LeverImage", leverPivot.transform, new Vector3(0f, 120f, 0f)), "sprite", new Sprite("lever"));

        Button enter = Add<Button>(Ui("EnterGame", canvas.transform, new Vector3(400f, -250f, 0f)));
        Add<Image>(enter.gameObject, "sprite", new Sprite("button_enter"));

        // Index 0 is the open icon, which the settings icon starts with, and index 1 is the close
        // icon.
        Sprite[] settingsSprites = { new Sprite("settings_open"), new Sprite("settings_close") };
        Button settings = Add<Button>(Ui("SettingsButton", canvas.transform, new Vector3(580f, 300f, 0f)));
        Image settingsIcon = Add<Image>(Ui("SettingsIcon", settings.transform), "sprite", settingsSprites[0]);
        // The border starts disabled.
        Image settingsBorder = Add<Image>(Ui("SettingsIconBorder", settings.transform), "sprite", new Sprite("settings_border"), "enabled", false);

        // The settings overlay waits off to the right (x 300) and slides in to x -175.
        GameObject overlay = Ui("SettingsOverlay", canvas.transform, new Vector3(300f, 0f, 0f));
        Add<Image>(overlay, "sprite", new Sprite("settings_overlay"));
        // The three policy buttons are stacked inside the overlay at y 100, 0 and -100, so they
        // move with it.
        Button cookie = PolicyButton("CookiePolicyButton", overlay, 100f);
        Button terms = PolicyButton("TermsOfUseButton", overlay, 0f);
        Button privacy = PolicyButton("PrivacyPolicyButton", overlay, -100f);

        // The legal container, hidden below the screen until a policy is shown; one blank panel per PolicyType.
        GameObject legal = Ui("LegalContainer", canvas.transform, new Vector3(0f, -800f, 0f));
        Add<Image>(legal, "sprite", new Sprite("legal_background"));
        // An object[] lets SceneKit convert the panels into whatever array type policyPanels has.
        // Each slot holds the panel's GameObject, named and drawn with the same sprite name.
        object[] panels = new object[3];
        string[] panelNames = { "CookiePolicy", "TermsOfUse", "PrivacyPolicy" };
        for (int i = 0; i < panels.Length; i++)
            panels[i] = Add<Image>(Ui(panelNames[i], legal.transform), "sprite", new Sprite(panelNames[i])).gameObject;
        // Stays inactive until a policy is shown.
        legal.SetActive(false);

        // Field names must match the manager's members exactly, because SceneKit throws
        // MissingMemberException for any it cannot find.
        CharacterSetSelectionManager manager = Add<CharacterSetSelectionManager>(root,
            "characterSetsGO", sets, "characterSets", characterSets,
            "characterSetsCamera", camera, "characterSetsCameraXPositions", cameraXPositions,
            "selectHandle", slider, "selectHandleRotationTransform", leverPivot.transform, "selectHandleImageTransform", leverImage.transform,
            "enterGameButton", enter, "characterRenderTexture", renderTexture,
            "settingsButton", settings, "settingsButtonIcon", settingsIcon, "settingButtonIconBorder", settingsBorder,
            "settingsButtonSprites", settingsSprites, "settingsOverlayTransform", overlay.transform,
            "buttonCookiePolicy", cookie, "buttonTermsOfUse", terms, "buttonPrivacyPolicy", privacy);
        // The shown position is the canvas origin, against the hidden local y of -800.
        Add<LegalController>(root, "container", legal.transform, "policyPanels", panels, "shownLocalPosition", Vector3.zero);
        // Pointer down on the lever marks the handle as held, and pointer up clears it; the
        // lambdas capture the manager built above.
        trigger.triggers.Add(Entry(EventTriggerType.PointerDown, () => manager.HandleIsSelected = true));
        trigger.triggers.Add(Entry(EventTriggerType.PointerUp, () => manager.HandleIsSelected = false));
        // These object[] values are converted to the array or list types the container declares.
        Add<SceneCamerasAndCanvasesContainer>(root, "associatedAppState", AppState.CharacterSelection,
            "canvasObjects", new object[] { canvas }, "cameras", new object[] { camera });

        // Pointer events in HostGame are built from EventSystem.current, which this object
        // supplies.
        Add<EventSystem>(Obj("EventSystem"));
    }

    static Button PolicyButton(string name, GameObject overlay, float y)
    {
        Button button = Add<Button>(Ui(name, overlay.transform, new Vector3(0f, y, 0f)));
        // The button's name is also its sprite name.
        Add<Image>(button.gameObject, "sprite", new Sprite(name));
        return button;
    }

    static EventTrigger.Entry Entry(EventTriggerType type, System.Action call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        // The listener ignores the event data and only runs the given action.
        entry.callback.AddListener(data => call());
        return entry;
    }

    /// <summary>An animator idling until one of its silly triggers plays that gag once.</summary>
    static Animator SetAnimator(string name, GameObject set, params string[] triggers)
    {
        // The controller is named after the set and the animator, for example "Robin_Bane
        // SillyBanana", and rests in "Idle" until one of its triggers fires.
        AnimatorControllerStandIn controller = TriggerController(set.name + " " + name, "Idle", triggers);
        // Each animator starts disabled.
        return Add<Animator>(Obj(name, set.transform), "runtimeAnimatorController", controller, "enabled", false);
    }
}
