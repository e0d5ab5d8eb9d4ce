/*
 * Builds the wheelchair and tennis scenes in code for the example host. Each builder makes a fresh
 * inactive Scene root and an inactive Prefabs root, creates objects and components, and wires
 * their fields and button listeners. It then activates the Scene root, so every component wakes
 * with its fields already set. Shared state travels as ValueInt, ValueFloat and ValueVector2
 * assets: scripts given the same asset read and write one value. Wheelchair also keeps its
 * experience, UI panel and tracked root in static fields for Host's tracking commands.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The two scenes, built as Unity loads one: objects made and their fields set under an inactive
/// root, then the root activated. Assets are made fresh; art is blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set only by Wheelchair; Host passes them to DrariZoApp's tracking calls, and Tennis leaves
    /// them as they were.
    /// </summary>
    public static TrackedExperience Experience;
    public static GameObject UIPanel, TrackedRoot;
    /// <summary>
    /// Parent of the templates; each Begin replaces it and keeps it inactive, so the templates
    /// never wake.
    /// </summary>
    static Transform prefabs;

    public static void Wheelchair()
    {
        var scene = Begin();
        // The mode assets hold 0 and 1; the handler, the chairs and the Edit and Play buttons all
        // share these same two assets.
        ValueInt editMode = Int("EditMode", 0), playMode = Int("PlayMode", 1);
        var joystickInput = Asset<ValueVector2>("JoystickInput");
        var camera = Camera(scene, new Vector3(0, 2.5f, -2.5f), 45);
        var experience = App(scene, camera, Int("HighScore", 0));
        experience.EditMode = editMode;
        experience.PlayMode = playMode;
        // The Info and Help templates are empty objects under the inactive Prefabs root.
        experience.InfoExperiencePrefab = Object("InfoExperience", prefabs);
        experience.HelpExperiencePrefab = Object("HelpExperience", prefabs);
        // Two obstacle kinds: Cone with a maxCount of 2 and Ramp with a maxCount of 1.
        experience.ObstacleDB = Asset<ObstacleDB>("ObstacleDB", db => db.Parts = new[] { Part("Cone", 2), Part("Ramp", 1) });
        // The placement button template gets its own Image as ToggleSprite and a click listener
        // before it is stored as a prefab.
        var button = UI("PlacementButton", prefabs, 0, 0, 150, 150).AddComponent<ObstacleSelection>();
        button.ToggleSprite = button.GetComponent<Image>();
        Click(button, button.OnButtonClicked);
        experience.PlacementButtonPrefab = button.gameObject;

        // No Image is added, so the full-screen panel itself has nothing to draw.
        var ui = UI("UIPanel", scene, 0, 0, 1080, 1920, false);
        // The obstacle panel gets the same mode assets as the Edit and Play buttons, plus its two
        // sound clips.
        var handler = Add<ObstacleHandler>(UI("ObstacleHandler", ui.transform, 100, 1750, 800, 150, false), h =>
        {
            (h.EditMode, h.PlayMode, h.HeightOffset) = (editMode, playMode, new Vector3(0, 0.1f, 0));
            (h.BloopHigh, h.BloopLow) = (Clip("BloopHigh"), Clip("BloopLow"));
        });
        handler.gameObject.AddComponent<AudioSource>();
        // The layout group sets the handler's children 20 apart in a row.
        handler.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
        var reset = UI("Reset", ui.transform, 980, 1750, 150, 100).AddComponent<ResetObstacles>();
        Click(reset, reset.DoResetObstacles);
        var toggle = UI("Toggle", ui.transform, 880, 150, 200, 100).AddComponent<ToggleWheelchairType>();
        Click(toggle, toggle.OnToggleType);
        // The wheelchair toggle starts hidden.
        toggle.gameObject.SetActive(false);
        // Edit shows the obstacle panel; Play hides it and shows the wheelchair toggle.
        foreach (var (name, x, mode) in new[] { ("Edit", 200, editMode), ("Play", 440, playMode) })
        {
            // Each SetCurrentMode holds the mode asset taken from its own tuple in this loop pass.
            var set = Add<SetCurrentMode>(UI(name, ui.transform, x, 150, 200, 100), m => m.Mode = mode);
            // Listeners run in the order given, so OnSetMode runs before the two visibility
            // changes.
            Click(set, set.OnSetMode, () => handler.gameObject.SetActive(mode == editMode), () => toggle.gameObject.SetActive(mode == playMode));
        }
        // The joystick and both chairs receive the same JoystickInput asset.
        Joystick(ui.transform, joystickInput);
        UI("InfoButton", ui.transform, 60, 1860, 80, 80).AddComponent<InfoButtonManager>();
        UI("HelpButton", ui.transform, 160, 1860, 80, 80).AddComponent<HelpButtonManager>();

        var root = Object("TrackedRoot", scene);
        foreach (var name in new[] { "Hazard", "Ebub" })
        {
            // Both chairs share the camera and the joystick input, but only Hazard starts active.
            var chair = Chair(name, root.transform, camera, joystickInput);
            chair.PlayMode = playMode;
            chair.gameObject.SetActive(name == "Hazard");
        }
        // The selection handle sits 0.01 above the tracked root's origin.
        Object("SelectionHandle", root.transform, new Vector3(0, 0.01f, 0)).AddComponent<SelectionHandle>();
        var reveal = Object("Reveal", root.transform);
        reveal.AddComponent<EnableObjects>();
        reveal.AddComponent<Animator>();
        // Reveal starts inactive, with an Animator and EnableObjects on it.
        reveal.SetActive(false);

        (Experience, UIPanel, TrackedRoot) = (experience, ui, root);
        // Activating the root runs Awake and OnEnable below it through Engine.Refresh; Prefabs
        // stays inactive, so the templates do not wake.
        scene.gameObject.SetActive(true);
    }

    public static void Tennis()
    {
        var scene = Begin();
        // Each state asset takes its index as its value: Intro 0, Countdown 1, Playing 2, Pause 3,
        // Score 4.
        var states = new[] { "Intro", "Countdown", "Playing", "Pause", "Score" }.Select((name, i) => Int(name, i)).ToArray();
        // Three lives to start; the score and the high score start at 0.
        ValueInt lives = Int("PlayerLives", 3), score = Int("PlayerScore", 0), highScore = Int("PlayerHighScore", 0);
        ValueFloat duration = Float("TargetDuration", 0), speed = Float("WheelChairSpeed", 1);
        var joystickInput = Asset<ValueVector2>("JoystickInput");
        var camera = Camera(scene, new Vector3(0, 4, -5), 30);
        // PlayerHighScore becomes the WheelchairExperience's HighScore, so both read one asset;
        // the returned experience is not kept.
        App(scene, camera, highScore);
        // The server is created first, so its Address exists when HttpMessager is configured.
        var server = new LeaderboardServer();
        Add<HttpMessager>(Object("HttpMessager", scene), h => (h.ServerAddress, h.PlayerScore) = (server.Address, score));

        var court = Object("Court", scene);
        var target = Object("MovementTarget", court.transform);
        // A trigger box on the target, later handed to the player as TargetCollider.
        var trigger = Box(target, new Vector3(0.8f, 1, 0.8f));
        trigger.isTrigger = true;
        // TargetTimer reads the shared duration asset, which starts at 0; the target itself starts
        // hidden.
        Add<TargetTimer>(target, t => (t.TimerAnimator, t.TimerSpeed) = (target.AddComponent<Animator>(), duration));
        target.SetActive(false);
        var player = Chair("Player", court.transform, camera, joystickInput);
        (player.TargetCollider, player.PlayerLives, player.PlayerScore, player.PlayerHighScore) = (trigger, lives, score, highScore);
        // Chair gave the player a private WheelChairSpeed of 0.5; this replaces it with the shared
        // asset of 1 that TennisExperience also gets.
        player.WheelChairSpeed = speed;

        // The ball template lives under the inactive Prefabs root.
        var ball = Add<TennisBall>(Object("TennisBall", prefabs), b =>
        {
            b.MovementSpeed = Float("BallSpeed", 5);
            // The height keys are 1.5 at time 0, 2.5 at 0.5 and 0.5 at 1.
            b.BallHeight = new AnimationCurve(new Keyframe(0, 1.5f), new Keyframe(0.5f, 2.5f), new Keyframe(1, 0.5f));
        });

        var ui = UI("Canvas", scene, 0, 0, 1080, 1920, false);
        // One full-screen panel per state, named after its state asset and kept in the same order
        // as states.
        var panels = states.Select(s => UI(s.name, ui.transform, 0, 0, 1080, 1920, false)).ToArray();
        // Stays null until the end of Tennis; the Show actions read it only when clicked, after it
        // has been set.
        PanelManager panelManager = null;
        var tennis = Add<TennisExperience>(Object("Tennis", scene), t =>
        {
            (t.UpdateIntro, t.UpdateCountdown, t.UpdatePlaying, t.UpdatePause, t.UpdateScore) = (states[0], states[1], states[2], states[3], states[4]);
            (t.CountDown, t.TargetDuration, t.WheelChairSpeed, t.LostLifeBonusTime) = (Float("CountDown", 3), duration, speed, Float("LostLifeBonusTime", 1));
            (t.MovementTarget, t.Player, t.PlayerLives, t.PlayerScore, t.EmotionCurveLoop) = (target, player, lives, score, Int("EmotionCurveLoop", 10));
            t.DifficultyCurve = new AnimationCurve(new Keyframe(0, 4), new Keyframe(10, 2.5f), new Keyframe(30, 1.5f));
            t.EmotionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            // The spawn areas and the game bounds are box colliders on children of Court; the
            // sizes are full extents.
            t.TargetSpawnArea = Box(Object("TargetSpawnArea", court.transform, new Vector3(0, 0, 2)), new Vector3(4, 0.1f, 3));
            t.BallSpawnArea = Box(Object("BallSpawnArea", court.transform, new Vector3(0, 1.5f, 8)), new Vector3(4, 1, 1));
            t.GameBounds = Box(Object("GameBounds", court.transform, new Vector3(0, 2, 2)), new Vector3(16, 8, 20));
            t.TennisBallPrefab = ball.gameObject;
            (t.TennisBallHit, t.CrowdCheer, t.CountDownMusic, t.CrowdOh, t.ButtonPress) =
                (Clip("TennisBallHit"), Clip("CrowdCheer"), Clip("CountDownMusic"), Clip("CrowdOh"), Clip("ButtonPress"));
        });
        tennis.gameObject.AddComponent<AudioSource>();
        // Show(1), for example, gives a listener that makes Countdown the current panel when
        // clicked.
        UnityAction Show(int state) => () => panelManager.EnablePanel(states[state]);

        // Start goes to Countdown and plays the countdown music.
        Click(UI("Start", panels[0].transform, 540, 800, 300, 150), Show(1), tennis.PlayCountdownMusic);
        var playing = panels[2].transform;
        // Pause opens state 3, Resume below returns to 2, and both play the button sound.
        Click(UI("Pause", playing, 980, 1820, 150, 100), Show(3), tennis.PlayButtonSound);
        Joystick(playing, joystickInput);
        // The lambdas capture the shared loop variable i, but Add calls them at once, so Life1 to
        // Life3 get LivesValue 1, 2 and 3.
        for (int i = 1; i <= 3; i++)
        {
            var icon = UI("Life" + i, playing, 100 * i, 1820, 80, 80);
            Add<LivesDisplay>(icon, l => (l.LivesValue, l.PlayerLives, l.ImageLives, l.SpriteHasLife, l.SpriteLostLife) =
                (i, lives, icon.GetComponent<Image>(), new Sprite { name = "HasLife" }, new Sprite { name = "LostLife" }));
        }
        // The score label shows the shared score asset through TextInt.
        Add<TextInt>(Label("PlayerScore", playing, 540, 1820), t => t.Value = score);
        Click(UI("Resume", panels[3].transform, 540, 960, 300, 150), Show(2), tennis.PlayButtonSound);

        var results = panels[4].transform;
        tennis.ScreenShotScore = Label("ScreenShotScore", results, 540, 1700).AddComponent<TextInt>();
        tennis.Sharing = Object("Sharing", results).AddComponent<SocialSharing>();
        // The score row template gets labels, two input fields and edit icons; onEndEdit is wired
        // to the row's handlers.
        var display = UI("ScoreDisplay", prefabs, 0, 0, 1000, 80, false).AddComponent<ScoreDisplay>();
        var row = display.transform;
        (display.LabelPosition, display.LabelName) = (Label("Position", row, -450, 0).GetComponent<Text>(), Label("Name", row, -200, 0).GetComponent<Text>());
        (display.LabelScore, display.LabelOrg) = (Label("Points", row, 400, 0).GetComponent<Text>(), Label("Organization", row, 150, 0).GetComponent<Text>());
        (display.InputName, display.InputOrg) = (UI("InputName", row, -200, 0, 240, 70).AddComponent<InputField>(), UI("InputOrg", row, 150, 0, 240, 70).AddComponent<InputField>());
        display.InputName.onEndEdit.AddListener(display.OnNameEntered);
        display.InputOrg.onEndEdit.AddListener(display.OnOrgEntered);
        (display.NameEdit, display.OrgEdit) = (UI("NameEdit", row, -50, 0, 40, 40), UI("OrgEdit", row, 300, 0, 40, 40));
        // The leaderboard clones that row template into TopList or RelativeList.
        var leaderboard = Add<LeaderboardPanel>(Object("Leaderboard", results), l => l.ScoreDisplayPrefab = display.gameObject);
        (leaderboard.TopList, leaderboard.RelativeList) = (UI("TopList", results, 540, 1200, 1000, 800, false).transform, UI("RelativeList", results, 540, 500, 1000, 500, false).transform);
        // Again restarts from Countdown.
        Click(UI("Again", results, 540, 150, 300, 150), Show(1), tennis.PlayCountdownMusic);
        // Made after the panels, so their parts start before it hides them.
        panelManager = Add<PanelManager>(Object("PanelManager", ui.transform), p => (p.currentPanel, p.States, p.Panels) = (states[0], states, panels));

        // On the next frame, PanelManager's Start shows only the Intro panel, because currentPanel
        // is states[0].
        scene.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each call makes a new inactive Prefabs root and a new inactive Scene root; earlier roots are
    /// left in place.
    /// </summary>
    static Transform Begin()
    {
        prefabs = Object("Prefabs", null).transform;
        // The templates under it stay asleep, but their own active flag is true, so copies made by
        // Engine.Instantiate, which have no parent, come out active.
        prefabs.gameObject.SetActive(false);
        var scene = Object("Scene", null);
        scene.SetActive(false);
        return scene.transform;
    }

    /// <summary>
    /// Used by both scenes: it makes a WheelchairExperience asset, a DrariZoApp holding the camera
    /// and that one experience, and an EventSystem.
    /// </summary>
    static WheelchairExperience App(Transform scene, UnityEngine.Camera camera, ValueInt highScore)
    {
        var experience = Asset<WheelchairExperience>("WheelchairExperience", e => e.HighScore = highScore);
        Add<DrariZoApp>(Object("App", scene), a => (a.ARCamera, a.Experiences) = (camera.gameObject, new TrackedExperience[] { experience }));
        Object("EventSystem", scene).AddComponent<EventSystem>();
        return experience;
    }

    static UnityEngine.Camera Camera(Transform scene, Vector3 position, float pitch)
    {
        var camera = Object("ARCamera", scene, position);
        // The pitch tilts the camera down about the x axis: 45 for the wheelchair scene and 30 for
        // tennis.
        camera.transform.localRotation = Quaternion.Euler(new Vector3(pitch, 0, 0));
        return camera.AddComponent<UnityEngine.Camera>();
    }

    /// <summary>
    /// Each chair gets a Rigidbody, a 0.3 by 0.4 by 0.4 box, and a PlayerController whose
    /// controlled transform is the chair and whose playspace is the parent.
    /// </summary>
    static PlayerController Chair(string name, Transform parent, UnityEngine.Camera camera, ValueVector2 joystickInput)
    {
        var chair = Object(name, parent);
        chair.AddComponent<Rigidbody>();
        Box(chair, new Vector3(0.3f, 0.4f, 0.4f));
        return Add<PlayerController>(chair, c =>
        {
            (c.controlType, c.ControlledObject, c.RefControlledTransform) = (PlayerController.ControlType.CONTROL_CAMERA, chair.transform, chair.transform);
            (c.RefPlayspaceTransform, c.RefCameraTransform, c.JoystickInput) = (parent, camera.transform, joystickInput);
            (c.WheelChairSpeed, c.WheelChairRotation) = (Float("WheelChairSpeed", 0.5f), Float("WheelChairRotation", 0.2f));
        });
    }

    /// <summary>
    /// The knob, 100 square, is a child of a 300 square base at 540, 400.
    /// </summary>
    static void Joystick(Transform parent, ValueVector2 input) =>
        Add<Joystick>(UI("Joystick", UI("JoystickBase", parent, 540, 400, 300, 300).transform, 0, 0, 100, 100), j => j.JoystickInput = input);

    static Obstacle Part(string name, int maxCount)
    {
        var model = Object(name, prefabs);
        // Obstacle models go on the obstacles layer.
        model.layer = LayerMask.NameToLayer("obstacles");
        model.AddComponent<Rigidbody>();
        Box(model, new Vector3(0.2f, 0.3f, 0.2f));
        // The asset shares the model's name, and its icon is a blank sprite, such as ConeIcon.
        return Asset<Obstacle>(name, o => (o.ModelPrefab, o.UIIcon, o.maxCount) = (model, new Sprite { name = name + "Icon" }, maxCount));
    }

    static BoxCollider Box(GameObject o, Vector3 size)
    {
        var box = o.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// Passing false keeps local values, and the position is set as local after parenting; a null
    /// parent makes a root.
    /// </summary>
    static GameObject Object(string name, Transform parent, Vector3 position = default)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent, false);
        o.transform.localPosition = position;
        return o;
    }

    /// <summary>
    /// The RectTransform is added before SetParent, because it replaces the Transform, which would
    /// otherwise be the one parented.
    /// </summary>
    static GameObject UI(string name, Transform parent, float x, float y, float width, float height, bool image = true)
    {
        var o = new GameObject(name) { layer = LayerMask.NameToLayer("UI") };
        o.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        o.transform.SetParent(parent, false);
        o.transform.localPosition = new Vector3(x, y);
        // Most UI parts get an Image; panels, lists and labels pass false.
        if (image) o.AddComponent<Image>();
        return o;
    }

    /// <summary>
    /// Labels are 200 by 60, with a Text and no Image.
    /// </summary>
    static GameObject Label(string name, Transform parent, float x, float y)
    {
        var o = UI(name, parent, x, y, 200, 60, false);
        o.AddComponent<Text>();
        return o;
    }

    /// <summary>
    /// Adds a Button to the target's object and registers the listeners in the order passed.
    /// </summary>
    static void Click(Component target, params UnityAction[] calls)
    {
        var button = target.gameObject.AddComponent<Button>();
        foreach (var call in calls) button.onClick.AddListener(call);
    }

    static void Click(GameObject target, params UnityAction[] calls) => Click(target.transform, calls);

    /// <summary>
    /// set runs right after AddComponent; on an already active object, Awake would run before the
    /// fields are set, so the builders work under an inactive root.
    /// </summary>
    static T Add<T>(GameObject o, Action<T> set) where T : Component, new()
    {
        var c = o.AddComponent<T>();
        set(c);
        return c;
    }

    /// <summary>
    /// The name is given after CreateInstance, then set fills the fields; set may be null.
    /// </summary>
    static T Asset<T>(string name, Action<T> set = null) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        set?.Invoke(asset);
        return asset;
    }

    /// <summary>
    /// The value and the default are equal, so Reset puts the asset back to its starting value.
    /// </summary>
    static ValueInt Int(string name, int value) => Asset<ValueInt>(name, v => v.value = v.defaultValue = value);
    static ValueFloat Float(string name, float value) => Asset<ValueFloat>(name, v => v.value = v.defaultValue = value);
    /// <summary>
    /// The clips are blank objects with only a name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
}
