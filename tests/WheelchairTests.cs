/*
 * Tests for the wheelchair scene, run as text scripts through Run, whose returned log is searched
 * for lines such as analytics events. Each test begins from the "wheelchair" scene set up by the
 * base constructor, and most first send "found" and a short wait before tapping the generated UI.
 * Static helpers look up the chair, its rigidbody and the placed obstacles by name. The tests
 * cover saved progress, placing and dragging obstacles, switching between edit and play modes,
 * joystick driving in three reference frames, and swapping between the two chairs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WheelchairTests : SceneTest
{
    public WheelchairTests() : base("wheelchair") { }

    static WheelchairExperience Experience => (WheelchairExperience)Scenes.Experience;
    static Transform Chair => Host.Find("Hazard").transform;
    static Rigidbody ChairBody => Host.Find("Hazard").GetComponent<Rigidbody>();
    /// <summary>
    /// Requiring a Rigidbody keeps clones without one, such as the cloned placement buttons, out of
    /// the obstacle count.
    /// </summary>
    static GameObject[] Placed => Engine.Objects.Where(o => o.name.EndsWith("(Clone)") && o.GetComponent<Rigidbody>() != null).ToArray();

    /// <summary>The screen point of an object's collider, for a touch.</summary>
    static string ScreenPoint(GameObject o, float dx = 0, float dy = 0)
    {
        // Projects the centre of the collider's bounds through the AR camera. The pixel offsets
        // are added afterwards, so p = (512.4, 300.6) with dx = 100 and dy = 60 gives "612 361",
        // rounded to whole pixels for the down and move commands.
        var p = DrariZoApp.Instance.ARCamera.GetComponent<UnityEngine.Camera>().WorldToScreenPoint(o.GetComponent<Collider>().bounds.center);
        return $"{p.x + dx:0} {p.y + dy:0}";
    }

    [Fact]
    public void StartLoadsSavedProgress()
    {
        // The prefs are written before Reload so that the scene's start-up load reads them.
        PlayerPrefs.SetInt("Wheelchair.Locked", 1);
        PlayerPrefs.SetInt("Wheelchair.HighScore", 7);
        Reload("wheelchair");
        Run("wait 0.1");

        Assert.True(Experience.locked);
        Assert.Equal(7, Experience.HighScore.value);
    }

    [Fact]
    public void LoadKeepsLockWithNoKeyAndUnlocksOnAnyValueButOne()
    {
        // With no Locked key set in this test, OnLoad leaves the flag as it was. Storing 2 then
        // checks that a value other than 1 unlocks.
        Experience.locked = true;
        Experience.OnLoad();
        Assert.True(Experience.locked);

        PlayerPrefs.SetInt("Wheelchair.Locked", 2);
        Experience.OnLoad();
        Assert.False(Experience.locked);
    }

    [Fact]
    public void FoundSetsUpAndRevealsOnceAndLostHides()
    {
        var found = Run("found\nwait 0.1");
        // Two ObstacleSelection entries appear after setup, one per placement button.
        Assert.Equal(2, Scenes.UIPanel.GetComponentsInChildren<ObstacleSelection>().Length);
        Assert.Equal(new[] { "Hazard", "Ebub" }, Scenes.UIPanel.GetComponentInChildren<ToggleWheelchairType>(true).Wheelchairs.Select(w => w.name));
        Assert.Same(Experience.InfoExperiencePrefab, InfoButtonManager.Instance.InfoButtonPrefab);
        Assert.Same(Experience.HelpExperiencePrefab, HelpButtonManager.Instance.HelpButtonPrefab);
        Assert.Contains("Animator Reveal: FoundReveal", found);

        var lost = Run("lost");
        Assert.False(Scenes.TrackedRoot.GetComponentInChildren<EnableObjects>(true).gameObject.activeSelf);
        // The edit-mode time reported on lost matches the 0.1 s wait since found.
        Assert.Contains("Analytics ModeTime: EditMode = 0.1", lost);

        // A second found does not log the reveal again and does not add more obstacle entries.
        Assert.DoesNotContain("FoundReveal", Run("found\nwait 0.1"));
        Assert.Equal(2, Scenes.UIPanel.GetComponentsInChildren<ObstacleSelection>().Length);
    }

    [Fact]
    public void LostLogsModeTimeOnlyWithAnalytics()
    {
        Run("found");
        // Analytics is switched off after found, so only the lost step is checked.
        DrariZoApp.Instance.FirebaseAvailable = false;
        Assert.DoesNotContain("Analytics", Run("lost"));
    }

    [Fact]
    public void PartButtonsPlaceUpToMaxCount()
    {
        // Three taps on the first button place only two obstacles, so that button is capped at
        // two.
        Run("found\nwait 0.1\ntap PlacementButton(Clone)\ntap PlacementButton(Clone)\ntap PlacementButton(Clone)");

        Assert.Equal(2, Placed.Length);
        foreach (var cone in Placed)
        {
            Assert.Same(Scenes.TrackedRoot.transform, cone.transform.parent);
            // Each obstacle sits at distance 1 from the tracked root on the ground plane.
            Assert.Equal(1, cone.transform.localPosition.magnitude, 3);
            Assert.Equal(0, cone.transform.localPosition.y);
        }
        // The capped button is disabled, while the second button ("#2") stays usable.
        Assert.False(Get<Button>("PlacementButton(Clone)").interactable);
        Assert.True(Get<Button>("PlacementButton(Clone)#2").interactable);
    }

    [Fact]
    public void TouchDragsObstacleAcrossGroundButNotThroughUI()
    {
        Run("found\nwait 0.1\ntap PlacementButton(Clone)\nwait 0.1");
        var cone = Placed[0];
        // Placement is at a random spot on the circle; the near side of it lies under the joystick.
        cone.transform.localPosition = Vector3.forward;
        var start = cone.transform.position;
        Run($"down {ScreenPoint(cone)}");
        // Pressing on an obstacle lifts it by 0.1 for as long as it is held.
        Assert.Equal(start.y + 0.1f, cone.transform.position.y, 4);
        Run($"move {ScreenPoint(cone, 100, 60)}\nup\nwait 0.1");

        var end = cone.transform.position;
        Assert.True((end - start).magnitude > 0.1f);
        Assert.Equal(start.y, end.y, 4);
        // The selection handle follows the dropped obstacle in x and z.
        var handle = Host.Find("SelectionHandle").transform.position;
        Assert.Equal((end.x, end.z), (handle.x, handle.z));

        // A drag that starts at the joystick spot must leave the obstacle where it is.
        Run("down 540 400\nmove 640 500\nup");
        Assert.Equal(end, cone.transform.position);
    }

    [Fact]
    public void ResetRemovesObstaclesAndFreesButtons()
    {
        Run("found\nwait 0.1\ntap PlacementButton(Clone)\ntap PlacementButton(Clone)\ntap Reset\nwait 0.1");

        Assert.Empty(Placed);
        Assert.True(Get<Button>("PlacementButton(Clone)").interactable);
    }

    [Fact]
    public void HidingObstaclePanelKeepsPlaces()
    {
        Run("found\nwait 0.1\ntap PlacementButton(Clone)\ntap PlacementButton(Clone)#2\nwait 0.1");
        var before = Placed.Select(o => o.transform.localPosition).ToArray();
        Run("tap Play\nwait 0.1");
        Assert.False(Scenes.UIPanel.GetComponentInChildren<ObstacleHandler>(true).gameObject.activeSelf);
        Run("tap Edit\nwait 0.1");

        // After Play and then Edit, each obstacle is expected 0.1 higher than before.
        Assert.Equal(before.Select(p => p + new Vector3(0, 0.1f, 0)), Placed.Select(o => o.transform.localPosition));
    }

    [Fact]
    public void ModeButtonsSwitchDrivingAndSendModeTime()
    {
        // Waiting 1 s makes the reported edit time start with "1."; the prefix match allows any
        // fractional digits.
        Run("found\nwait 1\ntap PlacementButton(Clone)");
        var play = Run("tap Play\ndown 540 400\nmove 540 500\nwait 1");
        Assert.Contains("Analytics ModeTime: EditMode = 1.", play);
        Assert.Contains("Analytics Obstacles: PlacedCount = 1", play);
        // In play mode the body is no longer kinematic, and a forward drag drives the chair toward
        // +z.
        Assert.False(ChairBody.isKinematic);
        Assert.True(Chair.position.z > 0.3f);

        Assert.Contains("Analytics ModeTime: PlayMode = 1.", Run("up\ntap Edit\nwait 0.1"));
        var position = Chair.position;
        Run("down 540 400\nmove 540 500\nwait 1");
        // Back in edit mode the body is kinematic again, so the same drag leaves the chair where
        // it was.
        Assert.True(ChairBody.isKinematic);
        Assert.Equal(position, Chair.position);
    }

    [Fact]
    public void JoystickDrivesInCameraFrame()
    {
        Run("found\ntap Play\ndown 540 400\nmove 840 400");
        // A 300-pixel drag to the right shows the knob at 150 local units and gives full-right
        // input (1, 0).
        Assert.Equal(new Vector3(150, 0), Host.Find("Joystick").transform.localPosition);
        Assert.Equal(new Vector2(1, 0), Get<Joystick>("Joystick").JoystickInput.value);
        Run("wait 1");
        Assert.True(Chair.position.x > 0.4f && Math.Abs(Chair.position.z) < 0.01f);
        // In the camera frame a right input moves the chair along world +x with a heading of 90
        // degrees.
        Assert.Equal(90, Chair.eulerAngles.y, 0);

        Run("up");
        Assert.Equal(default(Vector2), Get<Joystick>("Joystick").JoystickInput.value);
        Assert.Equal(Vector3.zero, Host.Find("Joystick").transform.localPosition);
    }

    [Theory]
    [InlineData(PlayerController.ControlType.CONTROL_PLAYSPACE)]
    [InlineData(PlayerController.ControlType.CONTROL_OBJECT)]
    public void JoystickDrivesInPlayspaceAndObjectFrames(PlayerController.ControlType frame)
    {
        Run("found\ntap Play\nwait 0.1");
        // The control type is set after Play, so the reference frame is chosen only for this
        // drive.
        Chair.GetComponent<PlayerController>().controlType = frame;
        // The reference frame faces world +x.
        var reference = frame == PlayerController.ControlType.CONTROL_PLAYSPACE ? Scenes.TrackedRoot.transform : Chair;
        reference.eulerAngles = new Vector3(0, 90, 0);
        Run("down 540 400\nmove 540 500\nwait 0.1");

        Assert.True(Chair.position.x > 0.02f && Math.Abs(Chair.position.z) < 0.01f);
        Assert.Equal(90, Chair.eulerAngles.y, 0);
    }

    [Fact]
    public void ToggleSwapsChairsAndHidingItReturnsThemHome()
    {
        // The Hazard transform is kept before toggling so the test can still inspect it once it is
        // hidden.
        var hazard = Chair;
        Run("found\ntap Play\ndown 540 400\nmove 540 500\nwait 1\nup\ntap Toggle");
        var ebub = Host.Find("Ebub").transform;
        Assert.False(hazard.gameObject.activeSelf);
        // The hidden chair keeps the position it reached while being driven.
        Assert.NotEqual(Vector3.zero, hazard.localPosition);

        Run("tap Toggle");
        Assert.True(hazard.gameObject.activeSelf);
        Assert.False(ebub.gameObject.activeSelf);

        // Returning to edit mode puts both chairs back at their local origin.
        Run("tap Edit");
        Assert.Equal(Vector3.zero, hazard.localPosition);
        Assert.Equal(Vector3.zero, ebub.localPosition);
    }
}
