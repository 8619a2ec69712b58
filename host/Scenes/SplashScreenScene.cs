/*
 * Builds the splash scene in code. The managers are created first, then the splash camera, canvas,
 * background and progress bar. Each Add call puts a component on the object made by Obj, with
 * name-value pairs for its fields, and returns it so later calls can pass it along. The camera and
 * canvas go to SplashScreen and to a container tied to AppState.Loading, so they are shown only in
 * that state.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>Builds the SplashScreen scene as the Unity editor would have saved it.</summary>
public static class SplashScreenScene
{
    public static void Build()
    {
        // The registry first: the container below registers with it in its Awake.
        Add<CameraAndGUIManager>(Obj("CameraAndGUIManager"));
        // GameManager's Start enters Loading, which shows this scene's container; a copy made when
        // the scene is built again destroys itself in Awake.
        Add<GameManager>(Obj("GameManager"));
        // The default match, Batman against Catwoman robbing a bank in the city, uses Batman's
        // starting location and conflict set below.
        Add<ConflictManager>(Obj("ConflictManager"),
            "superHero", SuperHero.Batman, "villain", Villain.Catwoman,
            "location", LocationType.City, "conflictType", ConflictType.BankRobbery);
        // Each chain holds twelve unlocks: the five other playable microfigs, four opponents
        // besides the pair's own villain, and the location and two conflicts its hero lacks at the
        // start; Batman starts with City and BankRobbery, so his chain adds Beach, IceCreamHeist
        // and TreeDestruction.
        Add<UnlockManager>(Obj("UnlockManager"),
            "initialUnlockedLocationTypeForBatman", LocationType.City,
            "initialUnlockedConflictTypeForBatman", ConflictType.BankRobbery,
            "unlockChainForBatmanAndCatwoman", new[] {
                Opponent(Microfig.Bane), Conflict(ConflictType.IceCreamHeist), Playable(Microfig.Catwoman),
                Location(LocationType.Beach), Opponent(Microfig.Robin), Playable(Microfig.Robin),
                Conflict(ConflictType.TreeDestruction), Opponent(Microfig.CptCold), Playable(Microfig.Bane),
                Opponent(Microfig.TheFlash), Playable(Microfig.TheFlash), Playable(Microfig.CptCold) },
            "initialUnlockedLocationTypeForRobin", LocationType.City,
            "initialUnlockedConflictTypeForRobin", ConflictType.TreeDestruction,
            "unlockChainForRobinAndBane", new[] {
                Opponent(Microfig.Catwoman), Conflict(ConflictType.BankRobbery), Playable(Microfig.Bane),
                Location(LocationType.Beach), Opponent(Microfig.Batman), Playable(Microfig.Batman),
                Conflict(ConflictType.IceCreamHeist), Opponent(Microfig.CptCold), Playable(Microfig.Catwoman),
                Opponent(Microfig.TheFlash), Playable(Microfig.TheFlash), Playable(Microfig.CptCold) },
            "initialUnlockedLocationTypeForFlash", LocationType.Beach,
            "initialUnlockedConflictTypeForFlash", ConflictType.IceCreamHeist,
            "unlockChainForTheFlashAndCaptainCold", new[] {
                Opponent(Microfig.Bane), Conflict(ConflictType.TreeDestruction), Playable(Microfig.CptCold),
                Location(LocationType.City), Opponent(Microfig.Batman), Playable(Microfig.Batman),
                Conflict(ConflictType.BankRobbery), Opponent(Microfig.Catwoman), Playable(Microfig.Bane),
                Opponent(Microfig.Robin), Playable(Microfig.Robin), Playable(Microfig.Catwoman) },
            "amountOfBlueprintsNeededToUnlock", 3);

        // The splash screen: its camera and canvas with the progress bar, shown while Loading.
        GameObject splash = Obj("SplashScreen");
        Camera camera = Add<Camera>(Obj("SplashScreenCamera", splash.transform));
        GameObject canvas = Obj("SplashScreenCanvas", splash.transform);
        // In screen-space-camera mode the canvas is drawn through the splash camera, which is why
        // both are registered for Loading together.
        Add<Canvas>(canvas, "renderMode", RenderMode.ScreenSpaceCamera, "worldCamera", camera);
        Add<Image>(Obj("Background", canvas.transform), "sprite", new Sprite("splash_background"));
        // The bar starts empty; SplashScreen gets it as progressbar, and GameManager calls
        // SplashScreen.DoUpdate every frame while in Loading.
        Image bar = Add<Image>(Obj("ProgressBar", canvas.transform), "sprite", new Sprite("splash_progressbar"), "fillAmount", 0f);
        Add<SplashScreen>(splash, "splashScreenCamera", camera, "splashScreenCanvas", canvas, "progressbar", bar);
        Add<SceneCamerasAndCanvasesContainer>(splash, "associatedAppState", AppState.Loading,
            "canvasObjects", new object[] { canvas }, "cameras", new object[] { camera });
    }

    /// <summary>
    /// Each helper names the Unlockable after the enum value's ToString (Opponent(Microfig.Bane)
    /// gives "Bane") and sets only the field that matches its type tag.
    /// </summary>
    static Unlockable Playable(Microfig m) { return new Unlockable { name = m.ToString(), unlockableType = UnlockableType.PlayableMicrofig, playableMicrofig = m }; }
    static Unlockable Opponent(Microfig m) { return new Unlockable { name = m.ToString(), unlockableType = UnlockableType.OpponentMicrofig, opponentMicrofig = m }; }
    static Unlockable Location(LocationType l) { return new Unlockable { name = l.ToString(), unlockableType = UnlockableType.Location, locationType = l }; }
    static Unlockable Conflict(ConflictType c) { return new Unlockable { name = c.ToString(), unlockableType = UnlockableType.Conflict, conflictType = c }; }
}
