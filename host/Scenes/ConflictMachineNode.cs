/*
 * Assembles the lair's conflict machine under the stage it is given. The parts are the machine
 * body with its hologram rows and frame, a hover plate and a launch button; a screen that starts
 * hidden, with back, DIY and randomize buttons and a black filter; and an element-manager prefab.
 * Build creates every object first and only then hands them all to the one
 * ConflictMachineController in a single Set call, so each reference already exists when it is
 * assigned. ElementManagerPrefab gives the element one model per hero, villain, location and
 * conflict choice through Model. Each model shares one MaterialSwapper across its three meshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>The lair's conflict machine node, built under the stage the Lair scene gives it.</summary>
public static class ConflictMachineNode
{
    public static void Build(Transform stage)
    {
        Material holo = Mat("Holo");
        Material holoFrame = Mat("HoloFrame");
        Material locked = Mat("Locked");

        // The machine and everything below it hang under stage, so moving or disabling the stage
        // carries the whole machine along.
        GameObject machine = Obj("ConflictMachine", stage, new Vector3(6f, 0f, 4f));
        Add<BoxCollider>(machine, "size", new Vector3(3f, 3f, 3f));
        ConflictMachineController controller = Add<ConflictMachineController>(machine);

        // The machine's 3D parts: the holo rows and their frame (at the hologram's origin, where the rows hover
        // up to 0.15 and a refused pick shakes them), the plate the picks stack on, the launch button.
        Transform hologram = Obj("Hologram", machine.transform, new Vector3(0f, 2f, 0f)).transform;
        GameObject elementGroup = Obj("ElementGroup", hologram);
        // Scaled to zero on x and z, the element group has no width or depth when it is built, and
        // only y keeps its size. Rows placed under it stay invisible until something scales it
        // back out.
        elementGroup.transform.localScale = new Vector3(0f, 1f, 0f);
        GameObject elementParent = Obj("ElementParent", elementGroup.transform);
        GameObject elementParent2 = Obj("HoloFrame", hologram);
        // The frame starts flattened in the same way as the element group.
        elementParent2.transform.localScale = new Vector3(0f, 1f, 0f);
        Look(Obj("HoloFrameMesh", elementParent2.transform), holoFrame);
        GameObject particles = Obj("MachineParticles", machine.transform);
        // The particle object starts inactive, so its ParticleSystem does not run until the object
        // is switched on.
        particles.SetActive(false);
        particles.AddComponent<ParticleSystem>();
        GameObject plate = Obj("HoverPlate", machine.transform, new Vector3(0f, 1f, 1f));
        Look(plate, holoFrame);
        GameObject launch = Obj("LaunchButton", machine.transform, new Vector3(1.5f, -2f, 1f));
        GameObject launchTop = Obj("LaunchButtonTop", launch.transform, new Vector3(0f, 0.6f, 0f));
        Look(launchTop, Mat());

        // The machine's screen: shown while the activity is.
        GameObject screen = Ui("ConflictMachineScreen", machine.transform);
        screen.AddComponent<Canvas>();
        GameObject panel = Ui("MachinePanel", screen.transform);
        panel.AddComponent<Image>();
        UILairScrollablePanelController scrollPanel = panel.AddComponent<UILairScrollablePanelController>();

        UILairButtonController back = Button("MachineBackButton", screen.transform);
        // The back button starts hidden. Its image and border are children, so they hide with it.
        back.gameObject.SetActive(false);
        Image backImage = Ui("MachineBackButtonImage", back.transform).AddComponent<Image>();
        Image backBorder = Ui("MachineBackButtonBorder", back.transform).AddComponent<Image>();

        GameObject buildMethods = Ui("BuildMethods", screen.transform);
        buildMethods.transform.localScale = new Vector3(0f, 1f, 0f);
        GameObject buildActions = Ui("BuildActions", buildMethods.transform);
        // The DIY and randomize buttons are parented to buildActions, so deactivating buildActions
        // hides both together.
        buildActions.SetActive(false);
        UILairButtonController diy = Button("MachineDIYButton", buildActions.transform);
        UILairButtonController randomize = Button("MachineRandomizeButton", buildActions.transform);

        Image black = Ui("BlackScreenFilter", screen.transform).AddComponent<Image>();
        // The filter starts fully unfilled, with fill amount 0. With raycastTarget off it never
        // takes pointer hits, so the buttons under it still get clicks.
        Set(black, "color", new Color(0f, 0f, 0f), "fillAmount", 0f, "raycastTarget", false);
        // The screen is switched off only after all its children exist. The controller receives it
        // below as activityObject.
        screen.SetActive(false);

        // The vehicle anchor sits 3 units toward -z of the machine's origin. onPressAniCurve rises
        // from 0 to 1 at its midpoint and falls back to 0 at 1. For example, at 0.25 it is halfway
        // up. holo and holoFrame are passed again as materialHoloFlickering, so both are the same
        // shared material objects used by the renderers above.
        Set(controller, "activityObject", screen, "_vehicleAnchor", Obj("ConflictMachineAnchor", machine.transform, new Vector3(0f, 0f, -3f)).transform,
            "elementManagerPrefab", ElementManagerPrefab(holo, locked),
            "elementGroup", elementGroup.transform, "elementParent", elementParent.transform,
            "elementParent2", elementParent2.transform, "particles", particles, "scrollablePanel", scrollPanel,
            "onPressAniCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)),
            "backButtonImage", backImage, "backButtonBorder", backBorder,
            "backButtonSpriteGoBack", new Sprite("GoBack"), "backButtonSpriteExit", new Sprite("Exit"),
            "backButtonController", back, "conflictBuildingHoverPlate", plate.transform,
            "launchButton", launch.transform, "launchButtonTransform", launchTop.transform, "blackScreenFilter", black,
            "materialHoloFlickering", new[] { holo, holoFrame },
            "flickeringHz", 10f, "flickeringMinAlpha", 0.4f, "flickeringMaxAlpha", 1f,
            "buildMethodsTransform", buildMethods.transform, "buildActionsObj", buildActions,
            "buildMethodObjDIY", diy.gameObject, "buildMethodObjRandomize", randomize.gameObject,
            "buttonBuildMethodDIY", diy, "buttonBuildMethodRandomize", randomize,
            "aiScrollCurve", Rise());
    }

    /// <summary>A row of elements: one per value of the enum it is given, built from the element prefab.</summary>
    static ConflictMachineElementManager ElementManagerPrefab(Material holo, Material locked)
    {
        // The element is made with no parent. It becomes a prefab only at the end, after its
        // label, all models and its controller are attached.
        GameObject element = Obj("ConflictMachineElement");
        TextMesh label = Obj("Label", element.transform, new Vector3(0f, -1f, 0f)).AddComponent<TextMesh>();
        List<LairConflictMachineElement> models = new List<LairConflictMachineElement>();
        // The four loops add 3 heroes, 3 villains, 4 locations and 3 conflicts, which makes 13
        // models. Each loop puts its enum value into a different field name.
        foreach (SuperHero hero in new[] { SuperHero.Batman, SuperHero.Robin, SuperHero.TheFlash })
            models.Add(Model(hero.ToString(), element.transform, holo, locked, "superHero", hero));
        foreach (Villain villain in new[] { Villain.Bane, Villain.Catwoman, Villain.CptCold })
            models.Add(Model(villain.ToString(), element.transform, holo, locked, "villain", villain));
        foreach (LocationType location in new[] { LocationType.City, LocationType.Beach, LocationType.Park, LocationType.BatLair })
            models.Add(Model(location.ToString(), element.transform, holo, locked, "locationType", location));
        foreach (ConflictType conflict in new[] { ConflictType.BankRobbery, ConflictType.IceCreamHeist, ConflictType.TreeDestruction })
            models.Add(Model(conflict.ToString(), element.transform, holo, locked, "conflictType", conflict));
        // The elements array keeps the order in which the models were added: heroes, villains,
        // locations, then conflicts.
        Add<ConflictMachineElementController>(element, "textMesh", label, "elements", models.ToArray());
        Engine.MakePrefab(element);

        GameObject manager = Obj("ConflictMachineElementManager");
        // The manager refers to the element prefab's controller component rather than to its
        // GameObject, so the element must be a prefab before this line runs.
        ConflictMachineElementManager prefab = Add<ConflictMachineElementManager>(manager,
            "elementPrefab", element.GetComponent<ConflictMachineElementController>(), "elementDistance", 2f);
        Engine.MakePrefab(manager);
        return prefab;
    }

    /// <summary>One choice's model (hidden until its element shows it): base, holo and the piece put on the plate.</summary>
    static LairConflictMachineElement Model(string name, Transform parent, Material holo, Material locked, string field, object value)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        GameObject[] meshes = { Obj(name + " Base", go.transform), Obj(name + " Holo", go.transform), Obj(name + " Piece", go.transform) };
        Renderer[] renderers = new Renderer[meshes.Length];
        for (int i = 0; i < meshes.Length; i++)
            renderers[i] = Look(meshes[i], holo);
        GameObject lockObj = Obj(name + " Lock", go.transform);
        // The lock object starts hidden and is handed to the MaterialSwapper along with the locked
        // material.
        lockObj.SetActive(false);
        Add<MaterialSwapper>(go, "renderers", renderers, "lockedMaterial", locked, "lockObj", lockObj);
        // The caller names the field, so this one helper fills superHero, villain, locationType or
        // conflictType with the matching value.
        return Add<LairConflictMachineElement>(go, field, value, "meshes", meshes);
    }

    /// <summary>
    /// Makes a UI object with an Image and the lair button controller on it, and returns the
    /// controller.
    /// </summary>
    static UILairButtonController Button(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<UILairButtonController>();
    }
}
