/*
 * Builds, at scene build time, the prop both cars throw and every object of the reward screen.
 * Build runs Showdown and then RewardScreen, and the two share no state. Showdown puts one
 * ThrowType per character under a single ThrowableObject, makes it a prefab and gives that same
 * object to both cars. RewardScreen builds a UI camera and canvas, plus a separate chest stage
 * that a second camera draws into a RenderTexture shown on the canvas. It gathers one
 * UnlockableReward per distinct unlockable, wires the screen into an OutroRewardManager and
 * registers its canvas and cameras under AppState.Reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>The MainBaked scene's showdown parts and its reward screen (AppState.Reward); MainBakedScene.Build calls Build last.</summary>
public static class ShowdownAndReward
{
    public static void Build(PlayerCar player, VillainCar villain)
    {
        // Showdown reads villain.minZ and player.throwOrigin, so both cars need those set before
        // Build is called.
        Showdown(player, villain);
        RewardScreen();
    }

    #region Showdown
    /// <summary>The prop each car throws: a ThrowType per character, its mesh with a trail and a landing effect.</summary>
    static void Showdown(PlayerCar player, VillainCar villain)
    {
        // The player's prop lands on the opponent's car; the opponent's flies 3 shorter (ThrowableObject).
        float distance = villain.minZ - player.throwOrigin.position.z;
        // The distance is computed once, so every character's ThrowType gets the same
        // throwDistance; with villain.minZ at 10 and the throw origin at z 2, it is 8.
        GameObject throwable = Obj("ThrowableObject");
        Add<SphereCollider>(throwable, "isTrigger", true, "radius", 0.5f);
        List<ThrowType> types = new List<ThrowType>();
        // Each character in MainBakedScene.Everyone gets a child named "Throw" plus the character,
        // and the types array keeps that list's order.
        foreach (CharacterName character in MainBakedScene.Everyone)
        {
            GameObject type = Obj("Throw" + character, throwable.transform);
            GameObject mesh = Obj("Mesh", type.transform);
            mesh.AddComponent<MeshRenderer>();
            mesh.AddComponent<TrailRenderer>();
            // The mesh and the hit effect are built inactive, so nothing shows or plays until
            // something turns them on.
            mesh.SetActive(false);
            GameObject effect = Obj("HitEffect", type.transform);
            Add<ParticleSystem>(effect, "loop", false, "duration", 1f);
            effect.SetActive(false);
            // All throw settings are identical for every character; only relatedCharacter and the
            // child objects differ.
            types.Add(Add<ThrowType>(type, "relatedCharacter", character, "mesh", mesh, "effects", new object[] { effect },
                "rotateObjet", true, "rotateAxis", Vector3.right, "rotateSpeed", 20f,
                "throwSpeed", 3f, "throwHeightMin", 2f, "throwHeightMax", 4f, "throwDistance", distance));
        }
        Add<ThrowableObject>(throwable, "throwableObjects", types.ToArray());
        // Both cars point at this one object, so its ThrowType list is shared between them.
        Engine.MakePrefab(throwable);
        player.throwableObject = throwable;
        villain.throwableObject = throwable;
    }
    #endregion

    #region Reward screen
    static void RewardScreen()
    {
        GameObject root = Obj("RewardScreen");
        Camera camera = Add<Camera>(Obj("RewardCamera", root.transform));
        GameObject canvas = Obj("RewardCanvas", root.transform);
        Add<Canvas>(canvas, "renderMode", RenderMode.ScreenSpaceCamera, "worldCamera", camera);

        // The chest, its reward and the blueprint slots are a small 3D stage a camera renders into the screen's chest image.
        RenderTexture chestTexture = new RenderTexture(512, 512, 16);
        // The stage sits 100 units below the root, and ChestCamera, with no rotation, looks along
        // +z at the chest from 4 units in front and 1 up.
        GameObject stage = Obj("ChestStage", root.transform, new Vector3(0f, -100f, 0f));
        // This camera draws into chestTexture, the same texture the ChestImage RawImage shows,
        // which is how the chest appears on the canvas.
        Camera chestCamera = Add<Camera>(Obj("ChestCamera", stage.transform, new Vector3(0f, 1f, -4f)), "targetTexture", chestTexture);
        GameObject chest = Obj("Chest", stage.transform);
        // Closed loops; Unlock carries a condition on the Unlock parameter being true, runs for 1
        // and is followed by Closed.
        AnimatorControllerStandIn chestController = new AnimatorControllerStandIn("Chest");
        chestController.AddState("Closed", 1f, loop: true);
        chestController.AddState("Unlock", 1f, next: "Closed").When("Unlock", true);
        Add<Animator>(chest, "runtimeAnimatorController", chestController);
        GameObject smoke = Obj("BuildSmoke", chest.transform);
        Add<ParticleSystem>(smoke, "loop", false, "playOnAwake", false, "duration", 1f);
        Add<ChestReward>(chest, "giftTransform", Obj("Gift", chest.transform).transform, "particlesBuildSmoke", smoke);
        Transform[] chestTargets = new Transform[3];
        for (int i = 0; i < chestTargets.Length; i++)
            chestTargets[i] = Obj("BlueprintTarget" + (i + 1), chest.transform, new Vector3(i - 1f, 1f, 0f)).transform;
        // The blueprint spawn point sits 4 units above the stage and is passed to the manager as
        // prefabSpawnPos.
        Transform spawn = Obj("BlueprintSpawn", stage.transform, new Vector3(0f, 4f, 0f)).transform;

        GameObject reward = Obj("Reward", stage.transform, new Vector3(0f, 1.5f, 0f));
        GameObject rotation = Obj("RewardRotation", reward.transform);
        List<UnlockableReward> rewards = new List<UnlockableReward>();
        // Keys join type and name, so an unlockable that appears in more than one chain yields
        // only its first entry.
        List<string> seen = new List<string>();
        UnlockManager unlocks = UnlockManager.Instance;
        // The rewards array follows the chain order Batman and Catwoman, Robin and Bane, then The
        // Flash and Captain Cold.
        foreach (Unlockable[] chain in new[] { unlocks.unlockChainForBatmanAndCatwoman, unlocks.unlockChainForRobinAndBane, unlocks.unlockChainForTheFlashAndCaptainCold })
        {
            foreach (Unlockable u in chain)
            {
                string key = u.unlockableType + " " + u.name;
                if (seen.Contains(key))
                    continue;
                seen.Add(key);
                GameObject entry = Obj("Reward " + key, rotation.transform);
                // Each entry gets an inactive Model child.
                Obj("Model", entry.transform).SetActive(false);
                rewards.Add(Add<UnlockableReward>(entry, "unlockableType", u.unlockableType, "playableMicrofig", u.playableMicrofig,
                    "opponentMicrofig", u.opponentMicrofig, "locationType", u.locationType, "conflictType", u.conflictType));
            }
        }
        // The pop curve scales from 1 to 1.1 at the midpoint and back to 1.
        Add<Reward>(reward, "rewardRotationTransform", rotation.transform, "unlockableRewards", rewards.ToArray(),
            "rewardPopCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.1f), new Keyframe(1f, 1f)));

        // The screen's elements: stats panels, total, chest image, buttons and the celebration particles.
        GameObject elements = Obj("ElementContainer", canvas.transform);
        Image background = Add<Image>(Obj("Background", elements.transform), "sprite", new Sprite("reward_background"));
        // The ammo and stats panels share x = -200 and differ only in show height, -150 and 0.
        GameObject ammo = Panel(elements.transform, "CurrentAmmo", -150f, out UIShowHide ammoShowHide);
        Text ammoText = Label(ammo.transform, "CurrentAmmoText");
        Image ammoIcon = Add<Image>(Obj("CurrentAmmoIcon", ammo.transform));
        GameObject studs = Panel(elements.transform, "CurrentStuds", 0f, out UIShowHide studsShowHide);
        Text studsText = Label(studs.transform, "CurrentStudsText");
        GameObject total = Obj("TotalStuds", elements.transform, new Vector3(0f, 150f, 0f));
        Text totalText = Label(total.transform, "TotalStudsText");
        // The chest image sits 600 units to the right of the centre.
        RawImage chestImage = Add<RawImage>(Obj("ChestImage", elements.transform, new Vector3(600f, 0f, 0f)), "texture", chestTexture);
        // OpenChest is parented to the chest image, so it moves with it.
        Button openChest = Add<Button>(Obj("OpenChest", chestImage.transform));
        // The continue and return buttons sit at the same spot, (300, -250).
        Button continueToChest = Add<Button>(Obj("ContinueToOpenChest", elements.transform, new Vector3(300f, -250f, 0f)));
        Button returnToLair = Add<Button>(Obj("ReturnToLair", elements.transform, new Vector3(300f, -250f, 0f)));
        // The four control points land at x = -150, -50, 50 and 150, height 200; the first two are
        // reused below as totalStudsControlPoints.
        Transform[] controlPoints = new Transform[4];
        for (int i = 0; i < controlPoints.Length; i++)
            controlPoints[i] = Obj("ControlPoint" + (i + 1), elements.transform, new Vector3(i * 100f - 150f, 200f, 0f)).transform;

        GameObject confetti = Obj("Confetti", elements.transform);
        ParticleSystem[] downFall = Particles(confetti.transform, "DownFall");
        ParticleSystem[] burstLeft = Particles(confetti.transform, "BurstLeft");
        ParticleSystem[] burstRight = Particles(confetti.transform, "BurstRight");
        // The firework and blueprint prefabs are built outside the reward root.
        GameObject firework = Obj("Firework");
        Add<ParticleSystem>(firework, "loop", false, "duration", 1f);
        Engine.MakePrefab(firework);

        GameObject blueprint = Obj("BlueprintOnChestReward");
        List<GameObject> looks = new List<GameObject>();
        // The seven looks are built inactive, and blueprintTypes keeps the order of this list.
        foreach (string look in new[] { "Batman", "TheFlash", "Robin", "Bane", "Catwoman", "CptCold", "Hologram" })
        {
            GameObject l = Obj("Blueprint" + look, blueprint.transform);
            l.SetActive(false);
            looks.Add(l);
        }
        Add<BlueprintOnChestReward>(blueprint, "blueprintTypes", looks.ToArray());
        Engine.MakePrefab(blueprint);

        // One curve instance is given to both revealStatCurve and chestScaleCurve.
        AnimationCurve easeInOut = Rise();
        // The total-studs transform serves as the stud particle target, the ammo particle target
        // and totalStudsTarget; chestAnimator receives the chest GameObject itself.
        Add<OutroRewardManager>(root,
            "elementContainer", elements, "background", background, "buttonReturnToLair", returnToLair,
            "currentStudsCollected", studs.transform, "currentStudsText", studsText, "currentStudsShowHide", studsShowHide,
            "totalStudsCollected", total.transform, "totalStudsText", totalText,
            "currentAmmoCollected", ammo.transform, "currentAmmoText", ammoText, "currentAmmoIcon", ammoIcon, "currentAmmoShowHide", ammoShowHide,
            "buttonContinueToOpenChest", continueToChest, "buttonOpenChest", openChest, "renderTexChest", chestImage, "chestAnimator", chest,
            "revealStatCurve", easeInOut, "chestScaleCurve", easeInOut,
            "studParticlesTarget", total.transform, "ammoParticlesOrigin", ammo.transform, "ammoParticlesTarget", total.transform,
            "controlPoints", controlPoints, "particlePrefabFireworks", firework, "confettiTransform", confetti.transform,
            "particleDownFall", downFall, "particleBurstLeft", burstLeft, "particleBurstRight", burstRight,
            "fireworksOrigin", Obj("FireworksOrigin", elements.transform, new Vector3(0f, 200f, 0f)).transform,
            "totalStudsTarget", total.transform, "totalStudsControlPoints", new[] { controlPoints[0], controlPoints[1] },
            "prefabBlueprintOnChestReward", blueprint, "prefabSpawnPos", spawn, "blueprintChestTargets", chestTargets,
            "reward", reward);
        // The canvas and both cameras, including the chest camera, are registered together under
        // AppState.Reward.
        Add<SceneCamerasAndCanvasesContainer>(root, "associatedAppState", AppState.Reward,
            "canvasObjects", new object[] { canvas }, "cameras", new object[] { camera, chestCamera });
    }

    /// <summary>A stat panel that slides in from below with its splash, trail and text background.</summary>
    static GameObject Panel(Transform parent, string name, float y, out UIShowHide showHide)
    {
        GameObject panel = Ui(name, parent);
        // The panel shows at (-200, y) and hides at (-200, -600), moving at speed 4; its trail
        // goes to zero on entry and to -300 on x on exit.
        showHide = Add<UIShowHide>(panel, "showPosition", new Vector3(-200f, y, 0f), "hidePosition", new Vector3(-200f, -600f, 0f), "speed", 4f,
            "splashTransform", Add<Image>(Obj("Splash", panel.transform)).transform,
            "textBackground", Add<Image>(Obj("TextBackground", panel.transform)).transform,
            "trailTransform", Add<Image>(Obj("Trail", panel.transform)).transform,
            "trailOnEnterTarget", Vector3.zero, "trailOnExitTarget", new Vector3(-300f, 0f, 0f));
        return panel;
    }

    static Text Label(Transform parent, string name)
    {
        // Labels start with the text "0".
        return Add<Text>(Obj(name, parent), "text", "0");
    }

    static ParticleSystem[] Particles(Transform parent, string name)
    {
        // Each call returns a one-element array holding a non-looping system that does not play on
        // awake.
        return new[] { Add<ParticleSystem>(Obj(name, parent), "loop", false, "playOnAwake", false, "duration", 1f) };
    }
    #endregion
}
