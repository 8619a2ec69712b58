/*
 * Plays the chase level through its real entry: each test reaches the Game state through Chase,
 * then drives it with scripted input, direct frames (Engine.Frame) and direct calls on
 * LevelManager. Place feeds elements to the car the way the road would: it takes an element from
 * its pool and holds it at the car for one frame so its trigger touches the car, then lifts it
 * away. The HUD is checked through the text lines of HostGame.Run("state"), and private fields are
 * read by name with SceneKit.Get. The tests cover stud and obstacle scoring, the ammo and
 * blueprint counters, steering, stunt triggers and boost pads, segment recycling, the saved
 * steering hint, HUDFps and ConeTester.
 */
using DarkTonic.MasterAudio;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;
using Object = UnityEngine.Object;

/// <summary>
/// Job 4 (the chase), job 10's steering hint and job 14's HUDFps and ConeTester, each played from
/// the character selection's Enter through the intro. Until the hint is dismissed time nearly stands
/// still, so nothing on the road reaches the car.
/// </summary>
public class ChaseTests
{
    /// <summary>
    /// tutorialRoadSeen is stored before the selection screen appears. asRobin pulls the lever
    /// once, which moves the default Batman_Catwoman to Robin_Bane. The extra half second after the
    /// Game state lets the level settle.
    /// </summary>
    static LevelManager Chase(bool tutorialRoadSeen = false, bool asRobin = false)
    {
        TestGame.Boot();
        PersistedData.Instance.TutorialCL1ContentShown = tutorialRoadSeen;
        TestGame.Run("wait 3");
        if (asRobin)
            TestGame.Run("press Lever", "drag 0.5 0", "release", "wait 1");
        TestGame.Run("click EnterGame");
        TestGame.Until(() => GameManager.Instance.CurrentAppState == AppState.Game, 60f);
        HostGame.Wait(0.5f);
        return LevelManager.Instance;
    }

    static int HudStuds()
    {
        // Substring(12) drops the twelve characters of "text Studs: ", so "text Studs: 40" gives
        // 40.
        return int.Parse(HostGame.Run("state").Single(line => line.StartsWith("text Studs: ")).Substring(12));
    }

    /// <summary>Takes an element from its pool and puts it where the car is, as a content's dummy would.</summary>
    static T Place<T>(LevelManager level, string tag) where T : ContentElement
    {
        // The element is bound to the content of the segment after the head, then reset, so its
        // actions report to the level as an element on the road would.
        T element = (T)PoolManager.instance.GetPoolable(tag);
        element.RegisterActionMethods(((LevelSegment)Get(level, "headSegment")).nextSegment.content);
        element.DoReset();
        element.transform.position = level.playerCar.carTransform.position;
        // One frame at the car lets the trigger fire; the second frame, 50 units up, ends the
        // contact so later placements fire afresh.
        Engine.Frame(HostGame.FrameTime);
        element.transform.position += Vector3.up * 50f;
        Engine.Frame(HostGame.FrameTime);
        return element;
    }

    static int Drops(LevelManager level)
    {
        // Transform enumerates its children as plain objects, hence Cast. Only direct children of
        // the car named StudDrop(Clone) count.
        return level.playerCar.carTransform.Cast<Transform>().Count(t => t.name == "StudDrop(Clone)");
    }

    [Fact]
    public void DrivingCollectsStudsAndObstaclesCostThem()
    {
        LevelManager level = Chase();
        // Space dismisses the steering hint, which restores normal time, as the hint test shows.
        TestGame.Run("key Space");
        TestGame.Until(() => level.StudsCount > 0, 10f);
        Assert.Equal(level.studValues[0], level.StudsCount);
        // The HUD lags the real count: it starts at 0, then counts up in steps of studValues[0]
        // without passing StudsCount.
        Assert.Equal(0, HudStuds());
        TestGame.Until(() => HudStuds() > 0, 4f);
        Assert.Equal(0, HudStuds() % level.studValues[0]);
        Assert.InRange(HudStuds(), level.studValues[0], level.StudsCount);

        PassiveObstacle cone = Place<PassiveObstacle>(level, "PassiveObstacle");
        // The placed cone hides its own mesh. A FlyingObstacle out of its pool then shows the same
        // mesh and material, and the speed stays at topSpeed.
        Assert.False(cone.meshRenderer.enabled);
        FlyingObstacle knocked = Object.FindObjectsOfType<FlyingObstacle>().First(flying => !flying.isInPool);
        Assert.Same(cone.meshFilter.sharedMesh, knocked.meshFilter.sharedMesh);
        Assert.Same(cone.meshRenderer.sharedMaterial, knocked.meshRenderer.sharedMaterial);
        Assert.Equal(level.topSpeed, level.Speed);
        TestGame.Until(() => knocked.isInPool, 3f);

        // Paused, nothing else reaches the car. More held than the punishment: it is taken whole
        // and its worth scattered; then fewer: the count stops at 0 and only what was held scatters.
        TestGame.Run("click PauseButton");
        // Adding 15 silver studs to what is held gives more than the punishment.
        level.StudsCollected(StudType.Silver, 15);
        int held = level.StudsCount, hud = HudStuds(), drops = Drops(level);
        Place<SolidObstacle>(level, "SolidObstacle");
        Assert.Contains(ConflictManager.Instance.conflictType + "_Zoom_Tyre_Squeal_All_Done", MasterAudio.PlayedGroups);
        Assert.Equal(held - level.onHitStudPunish, level.StudsCount);
        Assert.True(HudStuds() < hud);
        // One drop is scattered per studValues[0] of the punishment; if onHitStudPunish were 30
        // and studValues[0] were 10, three drops would be added.
        Assert.Equal(drops + level.onHitStudPunish / level.studValues[0], Drops(level));
        held = level.StudsCount;
        // What is left is at least one stud and less than the punishment, so the next hit can only
        // take that.
        Assert.InRange(held, level.studValues[0], level.onHitStudPunish - 1);
        Place<SolidObstacle>(level, "SolidObstacle");
        Assert.Equal(0, level.StudsCount);
        // Counted from the drops before the first hit: the first hit's punishment plus the second
        // hit's smaller amount.
        Assert.Equal(drops + (level.onHitStudPunish + held) / level.studValues[0], Drops(level));
        // Exactly the punishment held: all of it scatters.
        level.StudsCollected(StudType.Silver, level.onHitStudPunish / level.studValues[0]);
        drops = Drops(level);
        Place<SolidObstacle>(level, "SolidObstacle");
        Assert.Equal(drops + level.onHitStudPunish / level.studValues[0], Drops(level));
        TestGame.Run("click ResumeButton");
        // Once resumed, the hits bring the car to a stop within 1.5 s, and it drives again within
        // the following second.
        TestGame.Until(() => level.Speed == 0, 1.5f);
        TestGame.Until(() => level.Speed > 0, 1f);

        // The lost studs' icons go back to the pool; the ammo icons drawn from it again still count,
        // and the ammo counter hides once no more comes, so the blueprint counter can show.
        UIPickupManager gui = UIPickupManager.Instance;
        TestGame.Until(() => level.AmmoCount > 1, 30f);
        // The HUD text must catch up with the level's ammo count.
        TestGame.Until(() => HostGame.Run("state").Contains("text Ammo: " + level.AmmoCount), 5f);
        TestGame.Until(() => level.BlueprintCount > 0, 30f);
        TestGame.Until(() => gui.blueprintShowHide.transform.localPosition == gui.blueprintShowHide.showPosition, 2f);
        // The collected-blueprint icon uses the sprite from GetSprite, not entry 6 of blueprints.
        Assert.Same(gui.GetSprite(PickupType.Blueprint), gui.iconBlueprintCollected.sprite);
        Assert.NotSame(gui.blueprints[6], gui.iconBlueprintCollected.sprite);
    }

    [Fact]
    public void AmmoArrivingWhileItsCounterHidesShowsTheCounterAgain()
    {
        LevelManager level = Chase();
        TestGame.Run("key Space", "wait 1");
        UIShowHide counter = UIPickupManager.Instance.ammoShowHide;
        level.AmmoCollected();
        // The counter is fully shown once it reaches showPosition and its text background is at
        // scale 1. The next wait catches the background starting to change scale; the ammo call
        // that follows lands during that moment.
        TestGame.Until(() => counter.transform.localPosition == counter.showPosition && counter.textBackground.localScale.x == 1f, 5f);
        TestGame.Until(() => counter.textBackground.localScale.x != 1f, 10f);
        level.AmmoCollected();
        HostGame.Wait(2f);
        // Two seconds later the counter is still at showPosition, so the second ammo brought it
        // back instead of letting it hide.
        Assert.Equal(counter.showPosition, counter.transform.localPosition);
    }

    [Fact]
    public void DragSteersRightAndReleaseStraightens()
    {
        LevelManager level = Chase();
        PlayerCar player = level.playerCar;
        Transform wheel = level.steeringWheel.transform.GetChild(0);
        // The half-second press comes before the drag. A 0.25 drag then reads as a wheel value of
        // 0.5.
        TestGame.Run("press SteeringInput", "wait 0.5", "drag 0.25 0", "wait 0.3");
        Assert.Equal(0.5f, player.WheelValue, 2);
        Assert.True(Quaternion.Angle(Quaternion.identity, wheel.localRotation) > 40f);
        Assert.True(player.carSpinTransform.localEulerAngles.y > 10f);
        // The steer shows in three places: the wheel graphic turns more than 40 degrees, the car
        // body yaws more than 10, and the car has moved right past x = 0.5.
        Assert.True(player.carTransform.position.x > 0.5f);

        TestGame.Run("release", "wait 0.5");
        float x = player.carTransform.position.x;
        Assert.True(player.InputEnded());
        Assert.Equal(0f, player.WheelValue);
        // Release returns the wheel and the car body to their rest rotation within one degree.
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, wheel.localRotation), 1);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, player.carSpinTransform.localRotation), 1);
        TestGame.Run("wait 0.3");
        // Over the next 0.3 s the car keeps its x to one decimal, so it no longer drifts sideways.
        Assert.Equal(x, player.carTransform.position.x, 1);
    }

    [Fact]
    public void StuntTriggersPayOneTwoFiveAndBoostPadsFireOncePerReset()
    {
        LevelManager level = Chase(asRobin: true);
        // Three placements in a row pay 1, 2 and then 5 times studValues[0]; with a value of 10
        // that is 10, 20 and 50.
        foreach (int reward in new[] { 1, 2, 5 })
        {
            int before = level.StudsCount;
            Place<StuntTrigger>(level, "StuntTrigger");
            Assert.Equal(before + reward * level.studValues[0], level.StudsCount);
        }

        // Robin's stunt whooshes, throws his prop and taunts through its animation events.
        MasterAudio.PlayedGroups.Clear();
        TestGame.Run("key Space", "wait 1");
        // The first child of throwOrigin is Robin's thrown prop.
        Assert.Equal("PlayerRobinProp1(Clone)", level.playerCar.throwOrigin.GetChild(0).name);
        Assert.Contains("Car_DoppleShortWhoosh", MasterAudio.PlayedGroups);
        Assert.Contains("Robin_RobinTaunt", MasterAudio.PlayedGroups);
        BoostPad pad = Place<BoostPad>(level, "BoostPad");
        Assert.True(level.SpeedEffectActive);
        HostGame.Wait(0.5f);
        // Half a second into the boost the camera's field of view is wider than normalFOV.
        Assert.True(ChaseCamera.Instance.cachedCamera.fieldOfView > ChaseCamera.Instance.normalFOV);
        TestGame.Until(() => !level.SpeedEffectActive, 3f);
        pad.transform.position = level.playerCar.carTransform.position;
        HostGame.Wait(0.1f);
        // Touching the pad again without a reset does not start the boost.
        Assert.False(level.SpeedEffectActive);
        pad.transform.position += Vector3.up * 50f;
        Engine.Frame(HostGame.FrameTime);
        // After the pad leaves the car and is reset, touching it starts the boost again.
        pad.DoReset();
        pad.transform.position = level.playerCar.carTransform.position;
        Engine.Frame(HostGame.FrameTime);
        Assert.True(level.SpeedEffectActive);
    }

    [Fact]
    public void SegmentsRecycleAsTheRoadMoves()
    {
        LevelManager level = Chase(true);
        LevelSegment first = ((LevelSegment)Get(level, "headSegment")).nextSegment;
        // Both segments after the head carry advanced pickups, and studs are not among them.
        PickupType[] advanced = first.content.typeOfAdvancedPickups.Concat(first.nextSegment.content.typeOfAdvancedPickups).ToArray();
        Assert.NotEmpty(advanced);
        Assert.DoesNotContain(PickupType.Stud, advanced);
        TestGame.Run("key Space");
        Location location = level.locations.Single(l => l.locationType == ConflictManager.Instance.location);
        var heads = new System.Collections.Generic.List<LevelSegment>();
        // Steps 30 simulated seconds one frame at a time.
        for (int i = 0; i < 30 / HostGame.FrameTime; i++)
        {
            Engine.Frame(HostGame.FrameTime);
            LevelSegment head = (LevelSegment)Get(level, "headSegment");
            if (heads.Count == 0 || heads[heads.Count - 1] != head)
                heads.Add(head);
            // In every frame each of the next two segments starts exactly at the previous
            // segment's hook, so the chain stays joined while it recycles.
            Assert.Equal(head.hook.position, head.nextSegment.transform.position);
            Assert.Equal(head.nextSegment.hook.position, head.nextSegment.nextSegment.transform.position);
        }
        Assert.True(heads.Count > 8);
        // Skipping the first head, the heads seen are exactly the location's segments, each at
        // least once.
        Assert.Equal(location.levelSegments.OrderBy(s => s.name), heads.Skip(1).Distinct().OrderBy(s => s.name));
        // Three of the location's segments are in use at the end.
        Assert.Equal(3, location.levelSegments.Count(s => s.inUse));
        // The studs of dismissed contents went back to their pool.
        GameObjectPoolController studs = Object.FindObjectsOfType<GameObjectPoolController>().Single(p => p.IsPoolable<StudPickup>());
        // Between 1 and 30 studs are out of their pool after 30 seconds of road.
        Assert.InRange(studs.GetAllPoolables().Count(stud => !stud.isInPool), 1, 30);
    }

    [Fact]
    public void SteeringHintShowsOnceAndIsSaved()
    {
        Chase();
        Assert.NotNull(HostGame.Find("TutorialArrows"));
        // The rising arrow moves up from where it sits under the arrows.
        Vector3 arrow = HostGame.Find("TutorialRisingArrow").transform.localPosition;
        Assert.Equal(0f, arrow.x, 3);
        // The rising arrow starts on the centre line, somewhere from 0 to 750 up.
        Assert.InRange(arrow.y, 0f, 750f);
        // The hint keeps time near standstill; Space then restores a time scale of 1 and saves
        // that the hint was shown.
        Assert.True(Time.timeScale < 0.1f);
        TestGame.Run("key Space", "wait 1");
        Assert.Null(HostGame.Find("TutorialArrows"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(PersistedData.Instance.TutorialCL1DrivingShown);

        // Entering the Game state again does not show the hint a second time, and it stays saved
        // after a restart.
        GameManager.Instance.ChangeAppState(AppState.Game);
        HostGame.Wait(1f);
        Assert.Null(HostGame.Find("TutorialArrows"));
        Assert.Equal(1f, Time.timeScale);
        TestGame.Restart();
        Assert.True(PersistedData.Instance.TutorialCL1DrivingShown);
    }

    /// <summary>Job 14: HUDFps averages the frame rate while recording; ConeTester spawns and launches cones.</summary>
    [Fact]
    public void HudFpsAndConeTester()
    {
        Chase();
        TestGame.Run("key Space", "wait 1");
        GameObject helpers = HostGame.Find("DeveloperHelpers");
        HUDFps fps = helpers.GetComponent<HUDFps>();
        fps.StartRecording();
        HostGame.Wait(3f);
        fps.StopRecording();
        // The clock is simulated, so the recorded average is 1 / FrameTime to one decimal.
        Assert.Equal(1f / HostGame.FrameTime, (float)Get(fps, "avg"), 1);

        // GetComponentsInChildren(true) also finds the inactive ConeTester. Activating it for one
        // frame spawns ten cones, each above y = 1 and spinning.
        helpers.GetComponentsInChildren<ConeTester>(true).Single().gameObject.SetActive(true);
        Engine.Frame(HostGame.FrameTime);
        Rigidbody[] cones = Object.FindObjectsOfType<PassiveObstacle>().Where(c => c.name == "TestCone(Clone)")
            .Select(c => c.GetComponent<Rigidbody>()).ToArray();
        Assert.Equal(10, cones.Length);
        Assert.All(cones, cone => Assert.True(cone.position.y > 1f && cone.angularVelocity != Vector3.zero));
    }
}
