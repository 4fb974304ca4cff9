// The start's main level, as the main scene would hold it: the game's start-up objects, cameras,
// audio, and the UI root with one object per UI state and the HUD and settings components.
using System;
using System.Collections.Generic;
using UnityEngine;

static class MainScene
{
    /// <summary>
    /// The level name passed to Application.RegisterLevel. Loading it runs BuildLevel.
    /// </summary>
    public const string Name = "Main";
    /// <summary>
    /// Every UI object, the UI root and the driving controls' colliders go on layer 8.
    /// </summary>
    const int UILayer = 8;

    public static void Register()
    {
        // Only registers the level. BuildLevel runs when the level is loaded, not here.
        Application.RegisterLevel(Name, BuildLevel);
    }

    static void BuildLevel()
    {
        // MainLoopHelper is built first, before audio, cameras and UI.
        Build.Object("MainLoopHelper").AddComponent<MainLoopHelper>();
        BuildAudio();

        // The orbiting intro camera with its listener below it, and the menu camera.
        GameObject introCamera = Build.Object("IntroCamera");
        OrbitFollow orbit = introCamera.AddComponent<OrbitFollow>();
        // Damping, heights and offsets are this example's inspector values for OrbitFollow.
        orbit.IntroMoveDamping = 0.05f;
        orbit.IntroDirectionDamping = 0.5f;
        orbit.IntroLookAtDamping = 0.1f;
        orbit.IntroRotationDamping = 0.1f;
        orbit.IntroHeight = 80f;
        orbit.OutroHeight = 40f;
        orbit.ChasePositionUVW = new Vector3(0f, 4f, -12f);
        orbit.LookAtPositionUVW = new Vector3(0f, 1f, 10f);
        orbit.DampingUVW = new Vector3(0.3f, 0.3f, 0.3f);
        orbit.ChaseRotationDamping = 0.5f;
        orbit.ZeroSmoothRadius = 1f;
        introCamera.AddComponent<MainSceneDontDestroyer>();
        GameObject introView = Build.Object("Camera", introCamera.transform);
        introView.AddComponent<Camera>();
        introView.AddComponent<AudioListener>();

        GameObject menuCamera = Build.Object("MenuCamera");
        menuCamera.transform.position = new Vector3(0f, 260f, -120f);
        menuCamera.AddComponent<MainSceneDontDestroyer>();
        GameObject pivot = Build.Object("Pivot", menuCamera.transform);
        // The pivot's camera is the one tagged MainCamera, so Camera.main finds it rather than the
        // intro view.
        pivot.AddComponent<Camera>().tag = "MainCamera";

        GameObject loader = Build.Object("SceneLoader");
        loader.AddComponent<SceneLoader>();
        // The animator gets the orbit camera, the menu camera and the pivot. The menu camera
        // serves as both PositionTarget and FromTarget.
        MenuCameraAnimator animator = loader.AddComponent<MenuCameraAnimator>();
        animator.OrbitCam = introCamera;
        animator.MenuCam = menuCamera.transform;
        animator.CameraTransform = pivot.transform;
        animator.PositionTarget = menuCamera.transform;
        animator.FromTarget = menuCamera.transform;
        animator.TransitionDuration = 0.5f;
        // Keys at (0,0) and (1,1) with tangents of 1 make a straight line, so the 0.5 s transition
        // runs at an even pace.
        animator.Curve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
        loader.AddComponent<MainSceneDontDestroyer>();

        GhostCapture capture = Build.Object("GhostCapture").AddComponent<GhostCapture>();
        // A capture every 3rd frame and a key frame every 10th capture give one key frame every 30
        // frames, which is one second at 30 fps.
        capture.CaptureIntervalFrames = 3;
        capture.KeyFrameEveryNthCapture = 10;
        capture.PrecisionFactor = 100;
        capture.CaptureBufferFloats = 2000;
        capture.gameObject.AddComponent<MainSceneDontDestroyer>();

        // The UI is built before the ghost player, because the ghost player's indicator panel is
        // parented under the UI root.
        GameObject uiRoot = BuildUI(introCamera, menuCamera);

        GameObject ghosts = Build.Object("GhostPlayer");
        GhostPlayer ghostPlayer = ghosts.AddComponent<GhostPlayer>();
        ghostPlayer.FPS = ghosts.AddComponent<FPSCounter>();
        // A list holding a single ghost car prefab.
        ghostPlayer.GhostCarPrefabs = new List<GameObject> { Worlds.GhostCarPrefab() };
        ghostPlayer.Top3IndicatorPanel = Build.Object("Top3Indicators", uiRoot.transform, UILayer);
        // The indicator prefab is built on layer 8 with no parent, like the other UI prefabs here.
        ghostPlayer.Top3IndicatorPrefab = Build.Prefab("TopGhostIndicator", () => Build.Object("TopGhostIndicator", null, UILayer).AddComponent<TopGhostIndicator>().gameObject);
        ghosts.AddComponent<MainSceneDontDestroyer>();

        // Initializer comes last and is handed the intro camera, capture and ghost player built
        // above.
        Initializer initializer = Build.Object("Initializer").AddComponent<Initializer>();
        initializer.IntroCamera = orbit;
        initializer.GhostCapture = capture;
        initializer.GhostPlayer = ghostPlayer;
        initializer.gameObject.AddComponent<MainSceneDontDestroyer>();
    }

    static void BuildAudio()
    {
        // Each name becomes a NameToClip entry whose clip Build.Clip makes from that same name.
        string[] clips = { "mainTheme", "gameLoop", "checkpoint", "race_complete", "final_lap", "cd_0", "cd_1", "cd_2", "cd_3",
            "medal_earned", "level_up", "iap_purchased", "generic_button", "race_motor_effect", "buttonServo", "thump", "score_in" };
        GameObject go = Build.Object("AudioManager");
        AudioManager audio = go.AddComponent<AudioManager>();
        audio.audioMap = Array.ConvertAll(clips, c => new AudioManager.NameToClip { name = c, clip = Build.Clip(c) });
        // An empty mixer array rather than null, so no volumes are listed.
        audio.mixer = new AudioManager.NameToVolume[0];
        // Four AudioSource children, Source0 to Source3, fill the array.
        audio.audioSources = new AudioSource[4];
        for (int i = 0; i < audio.audioSources.Length; i++)
            audio.audioSources[i] = Build.Child<AudioSource>(go.transform, "Source" + i);
        audio.crossFadeTime = 1f;
    }

    // The states and the classes that handle them.
    static readonly (UIController.State state, Type type)[] States = {
        (UIController.State.AppInit, typeof(UIStateInitializing)),
        (UIController.State.Loading, typeof(UIStateLoading)),
        (UIController.State.Home, typeof(UIStateHome)),
        (UIController.State.OfflineWelcome, typeof(UIStateOfflineWelcome)),
        (UIController.State.SelectPlayMode, typeof(UIStateSelectPlayMode)),
        (UIController.State.SelectTrack, typeof(UIStateTrackSelection)),
        (UIController.State.RaceIntro, typeof(UIStateRaceIntro)),
        (UIController.State.RaceCountdown, typeof(UIStateCountdown)),
        (UIController.State.RacePlaying, typeof(UIStateRacePlaying)),
        (UIController.State.RacePaused, typeof(UIStatePause)),
        (UIController.State.RaceOutro, typeof(UIStateRaceOutro)),
        (UIController.State.RaceScore, typeof(UIStateRaceResults)),
        (UIController.State.BestTimes, typeof(UIStateBestTimes)),
        (UIController.State.WarmupOutro, typeof(UIStateWarmupOutro)),
        (UIController.State.Tournaments, typeof(UIStateTournaments)),
        (UIController.State.TournamentResults, typeof(UIStateTournamentResults)),
        (UIController.State.CupScore, typeof(UIStateCupScore)),
        (UIController.State.ContinueSavedCup, typeof(UIStateContinueSavedCup)),
        (UIController.State.Top3Tip, typeof(UIStateTop3Tip)),
        (UIController.State.TeamHome, typeof(UIStateTeamHome)),
        (UIController.State.TeamCup, typeof(UIStateTeamCup)),
        (UIController.State.TeamScore, typeof(UIStateTeamScore)),
        (UIController.State.PerfTest, typeof(UIStatePerfTest)),
        (UIController.State.NewVersionAvailable, typeof(UIStateNewVersionAvailable)),
        (UIController.State.ServerError, typeof(UIStateServerError)),
        (UIController.State.LevelUp, typeof(UIStateLevelUp)),
        (UIController.State.GetCredits, typeof(UIStateGetCredits)),
        (UIController.State.ConnectingFacebook, typeof(UIStateConnectingFB)),
        (UIController.State.PlayerProfile, typeof(UIStatePlayerProfile)),
        (UIController.State.SalaryTime, typeof(UIStateSalaryTime)),
        (UIController.State.Credits, typeof(UIStateCredits)),
        (UIController.State.TutorialScore, typeof(UIStateTutorialScore)),
        (UIController.State.PurchaseTrack, typeof(UIStatePurchaseTrack)),
        (UIController.State.PurchasePlanet, typeof(UIStatePurchasePlanet)),
        (UIController.State.DailyChallengeScore, typeof(UIStateDailyChallengeScore)),
        (UIController.State.DailyChallengeTip, typeof(UIStateChallengeTip)),
        (UIController.State.XPTip, typeof(UIStateXPTip)),
        (UIController.State.QuitGame, typeof(UIStateQuit)),
        (UIController.State.IAP, typeof(UIStateIAP)),
        (UIController.State.FlagSelection, typeof(UIStateFlagSelection)),
        (UIController.State.Leaderboard, typeof(UIStateLeaderboard)),
    };

    /// <summary>
    /// The UI root, far above the planets, with its orthographic camera of one unit a pixel.
    /// </summary>
    static GameObject BuildUI(GameObject introCamera, GameObject menuCamera)
    {
        GameObject root = Build.Object("UI Root", null, UILayer);
        // The root is placed high above the origin at y 5000.
        root.transform.position = new Vector3(0f, 5000f, 0f);
        root.AddComponent<MainSceneDontDestroyer>();
        Camera uiCamera = Build.Child<Camera>(root.transform, "UICamera");
        uiCamera.orthographic = true;
        // Half the screen height as the orthographic size gives one unit a pixel: a 1080-pixel
        // screen gets size 540 and shows 1080 units top to bottom.
        uiCamera.orthographicSize = Screen.height / 2f;
        // The camera sits 100 units back along z, so UI at z 0 lies in front of it.
        uiCamera.transform.localPosition = new Vector3(0f, 0f, -100f);
        uiCamera.gameObject.AddComponent<UICamera>();

        UIStateRegistry registry = root.AddComponent<UIStateRegistry>();
        registry.States = new List<UIStateRegistry.StateObject>();
        // screens lets later steps reach each state's component by type. Each type appears once in
        // States, so no entry is overwritten.
        Dictionary<Type, IUIStateBehaviour> screens = new Dictionary<Type, IUIStateBehaviour>();
        foreach ((UIController.State state, Type type) s in States)
        {
            // AddComponent(Type) returns a Component, cast here to IUIStateBehaviour. Each state
            // object is named after its class.
            IUIStateBehaviour screen = (IUIStateBehaviour)Build.Object(s.type.Name, root.transform, UILayer).AddComponent(s.type);
            screens[s.type] = screen;
            // The registry gets the pairs in the order of the States table.
            registry.States.Add(new UIStateRegistry.StateObject { State = s.state, Behaviour = screen });
        }

        // One result row prefab serves the outro, best times, race results, tournament results,
        // team home and leaderboard screens.
        GameObject resultRow = Build.Prefab("ResultDelegate", () => {
            GameObject row = Build.Object("ResultDelegate", null, UILayer);
            row.AddComponent<RaceResultDelegate>();
            row.AddComponent<ObjectSlider>();
            return row;
        });
        GameObject participantRow = Build.Prefab("ParticipantDelegate", () => Build.Object("ParticipantDelegate", null, UILayer).AddComponent<RaceParticipantDelegate>().gameObject);

        // One ad banner, which the race's screens show and hide.
        Ads ads = Build.Child<Ads>(root.transform, "Ads");
        foreach (Type type in new[] { typeof(UIStateRaceIntro), typeof(UIStateCountdown), typeof(UIStateRaceOutro), typeof(UIStateRaceResults),
            typeof(UIStateBestTimes), typeof(UIStatePause), typeof(UIStateWarmupOutro) })
            type.GetField("Ads").SetValue(screens[type], ads);

        // The race's HUD, which the pause overlay hides, beside the driving controls.
        UIStateRacePlaying playing = (UIStateRacePlaying)screens[typeof(UIStateRacePlaying)];
        // The controls are built under the playing screen's own object.
        playing.DrivingControls = BuildDrivingControls(playing.transform, uiCamera);
        // Build.Field returns a Transform, which here becomes the parent of a Warning label.
        Build.Child<UILabel>(Build.Field(playing, "MissedCheckpoint"), "Warning");
        Transform hud = Build.Object("VehicleHUD", playing.transform, UILayer).transform;
        // These five fields sit under VehicleHUD, so the pause screen can hide them as one object.
        foreach (string field in new[] { "PauseRace", "AbortRace", "RetryButton", "RaceStatus", "PauseButton" })
            Build.Field(playing, field, hud);

        // The pause overlay stands beside the state's own object, which stays hidden.
        UIStatePause pause = (UIStatePause)screens[typeof(UIStatePause)];
        // The pause screen gets the same controls, HUD and pause button objects that the playing
        // screen holds.
        pause.RacingUI = playing;
        pause.DrivingControls = playing.DrivingControls;
        pause.VehicleHUD = hud.gameObject;
        pause.PauseButton = playing.PauseButton;
        pause.PauseUiElements = Build.Object("PauseUiElements", root.transform, UILayer);
        pause.PauseUiElements.AddComponent<AudioSettings>();
        pause.PauseUiElements.AddComponent<CameraSettings>();
        foreach (string field in new[] { "ResumeButton", "ExitButton", "RetryButton", "PlanetName", "TrackName" })
            Build.Field(pause, field, pause.PauseUiElements.transform);
        pause.PauseTransitionDuration = 0.5f;
        pause.ResumeTransitionDuration = 0.5f;
        // Pause and intro each get their own Participants list, built from the shared participant
        // row.
        pause.Participants = ParticipantsList(pause.PauseUiElements.transform, participantRow);
        // Deactivated once built, so the overlay starts hidden.
        pause.PauseUiElements.SetActive(false);

        Build.Child<ExternalLinks>(screens[typeof(UIStateCredits)], "ExternalLinks");

        UIStateRaceIntro intro = (UIStateRaceIntro)screens[typeof(UIStateRaceIntro)];
        intro.OrbitCam = introCamera;
        intro.MenuCam = menuCamera;
        intro.Participants = ParticipantsList(intro.transform, participantRow);
        // The intro's buttons nest. DelayedButtons holds the quick-play, tournament, tutorial and
        // purchase groups as well as Next and Home, and each group holds its own buttons.
        Transform delayed = Build.Field(intro, "DelayedButtons");
        Transform quick = Build.Field(intro, "QuickplayButtons", delayed);
        foreach (string button in new[] { "RaceButton", "PracticeButton", "DailyChallengeButton" })
            Build.Field(intro, button, quick);
        Build.Field(intro, "TournamentRaceButton", Build.Field(intro, "TournamentButtons", delayed));
        Build.Field(intro, "TutorialRaceButton", Build.Field(intro, "TutorialButtons", delayed));
        Transform purchase = Build.Field(intro, "PurchaseButtons", delayed);
        foreach (string field in new[] { "BuyPlanetButton", "PurchaseTitle", "PurchasePrice" })
            Build.Field(intro, field, purchase);
        Build.Field(intro, "NextButton", delayed);
        Build.Field(intro, "HomeButton", delayed);
        // CupRaceCount sits under CupRaceCountIndicator, outside DelayedButtons.
        Build.Field(intro, "CupRaceCount", Build.Field(intro, "CupRaceCountIndicator"));
        // The dev menu's detail slider and rating input, and the nickname input, with their NGUI events.
        UIStateSelectPlayMode devMenu = (UIStateSelectPlayMode)screens[typeof(UIStateSelectPlayMode)];
        UISlider detail = Build.Child<UISlider>(devMenu, "DetailSlider");
        detail.numberOfSteps = 4;
        // With numberOfSteps 4 the slider takes the values 0, 1/3, 2/3 and 1. Each change passes
        // the slider's own GameObject to DetailLevelChanged.
        detail.onChange = () => devMenu.DetailLevelChanged(detail.gameObject);
        Build.Field(devMenu, "RatingInput");
        // RatingInput is only read after Build.Field has filled it on the line above; the same
        // order holds for NickInput below.
        devMenu.RatingInput.onChange = devMenu.RatingChanged;
        UIStatePlayerProfile profile = (UIStatePlayerProfile)screens[typeof(UIStatePlayerProfile)];
        Build.Field(profile, "NickInput");
        profile.NickInput.onChange = profile.NameChanged;
        UIStatePerfTest perf = (UIStatePerfTest)screens[typeof(UIStatePerfTest)];
        // The perf test gets the same two cameras as the race intro.
        perf.OrbitCam = introCamera;
        perf.MenuCam = menuCamera;

        UIStateCountdown countdown = (UIStateCountdown)screens[typeof(UIStateCountdown)];
        countdown.Numbers = new List<GameObject>();
        // Countdown numbers are added in the order 3, 2, 1.
        foreach (string n in new[] { "3", "2", "1" })
            countdown.Numbers.Add(Build.Object(n, countdown.transform, UILayer));
        countdown.ToolTipPrefab = Build.Prefab("ToolTips", () => {
            GameObject tips = Build.Object("ToolTips", null, UILayer);
            tips.AddComponent<ToolTips>();
            // At one unit a pixel, a box of screen width by screen height covers the whole screen.
            Build.Box(tips, new Vector3(Screen.width, Screen.height, 1f), true);
            return tips;
        });

        // The outro's title, its finish display, and what shows after the results are in.
        UIStateRaceOutro outro = (UIStateRaceOutro)screens[typeof(UIStateRaceOutro)];
        // FinishedTitle sits under YouFinishedTitle, apart from the finish display.
        Build.Field(outro, "FinishedTitle", Build.Field(outro, "YouFinishedTitle"));
        Transform finished = Build.Field(outro, "YouFinishedDisplay");
        foreach (string field in new[] { "Position", "FinishTime", "Delta", "Skills" })
            Build.Field(outro, field, finished);
        Transform later = Build.Field(outro, "DelayedStuffRoot");
        foreach (string field in new[] { "NextButton", "ExitButton", "RetryButton", "SkillRankingsButton", "BestTimesButton",
            "XpRewards", "RaceResultsDisplay", "CreditsGainedTitle", "DailyCupIndicator" })
            Build.Field(outro, field, later);
        // RewardAmount sits under RewardDisplay, which sits under DelayedStuffRoot.
        Build.Field(outro, "RewardAmount", Build.Field(outro, "RewardDisplay", later));
        // RaceResultsDisplay was filled by the Build.Field loop above, so it can take the row
        // prefab here.
        outro.RaceResultsDisplay.ResultDelegatePrefab = resultRow;

        // The score screens: what a medal shows, and what shows without one.
        UIStateCupScore cupScore = (UIStateCupScore)screens[typeof(UIStateCupScore)];
        // Medal and no-medal parts go under separate roots, so each set is shown or hidden as a
        // whole.
        Transform medal = Build.Field(cupScore, "MedalRoot"), noMedal = Build.Field(cupScore, "NoMedalRoot");
        foreach (string field in new[] { "ContinueButton", "RewardAmount", "MedalFinish" })
            Build.Field(cupScore, field, medal);
        foreach (string field in new[] { "BackToMapButton", "RetryButton", "RetryPrice", "BadFinish" })
            Build.Field(cupScore, field, noMedal);
        UIStateTutorialScore tutorialScore = (UIStateTutorialScore)screens[typeof(UIStateTutorialScore)];
        Build.Field(tutorialScore, "MedalFinish", Build.Field(tutorialScore, "MedalRoot"));
        Build.Field(tutorialScore, "BadFinish", Build.Field(tutorialScore, "NoMedalRoot"));
        UIStateBestTimes bestTimes = (UIStateBestTimes)screens[typeof(UIStateBestTimes)];
        bestTimes.ResultDelegatePrefab = resultRow;
        // Radio makes one button per choice, here Global, Local and Friends. Leaderboard repeats
        // the same two filters below.
        bestTimes.AreaFilter = Radio(bestTimes.transform, "AreaFilter", "Global", "Local", "Friends");
        bestTimes.TimeFilter = Radio(bestTimes.transform, "TimeFilter", "AllTime", "Today");
        ((UIStateRaceResults)screens[typeof(UIStateRaceResults)]).ResultDelegatePrefab = resultRow;
        ((UIStateTournamentResults)screens[typeof(UIStateTournamentResults)]).ResultDelegatePrefab = resultRow;
        ((UIStateTeamHome)screens[typeof(UIStateTeamHome)]).ResultDelegatePrefab = resultRow;
        UIStateLeaderboard leaderboard = (UIStateLeaderboard)screens[typeof(UIStateLeaderboard)];
        leaderboard.ResultDelegatePrefab = resultRow;
        leaderboard.AreaFilter = Radio(leaderboard.transform, "AreaFilter", "Global", "Local", "Friends");
        leaderboard.TimeFilter = Radio(leaderboard.transform, "TimeFilter", "AllTime", "Today");

        UIStateIAP store = (UIStateIAP)screens[typeof(UIStateIAP)];
        store.Page = Build.Child<IAPPageDelegate>(store, "Page");
        store.Page.IAPItemPrefab = Build.Prefab("IAPItem", () => {
            IAPItemDelegate item = Build.Object("IAPItem", null, UILayer).AddComponent<IAPItemDelegate>();
            // VideoCredits is filled by Build.Field and then given a UILabel.
            Build.Field(item, "VideoCredits").gameObject.AddComponent<UILabel>();
            return item.gameObject;
        });
        UIStateFlagSelection flags = (UIStateFlagSelection)screens[typeof(UIStateFlagSelection)];
        flags.Page = Build.Child<FlagPage>(flags, "Page");
        flags.Page.FlagPrefab = Build.Prefab("Flag", () => {
            GameObject flag = Build.Object("Flag", null, UILayer);
            flag.AddComponent<FlagDelegate>();
            Build.Box(flag, new Vector3(60f, 40f, 1f), true);
            return flag;
        });
        flags.FlagAtlas = Build.Child<UIAtlas>(flags, "FlagAtlas");
        // Eight codes, each a 60 by 40 sprite entry, matching the flag prefab's 60 by 40 box.
        foreach (string code in new[] { "caldetor", "fi", "se", "de", "fr", "gb", "us", "jp" })
            flags.FlagAtlas.spriteList.Add(new UISpriteData { name = code, width = 60, height = 40 });

        UIStateTrackSelection tracks = (UIStateTrackSelection)screens[typeof(UIStateTrackSelection)];
        tracks.PlanetDelegate = Build.Prefab("PlanetDelegate", () => {
            GameObject planet = Build.Object("PlanetDelegate", null, UILayer);
            planet.AddComponent<QuickPlayPlanetDelegate>();
            Build.Box(planet, new Vector3(200f, 200f, 1f), true);
            return planet;
        });
        tracks.PlanetRaces = Build.Child<PlanetRacesList>(tracks, "PlanetRaces");
        tracks.PlanetRaces.RaceDelegate = Build.Prefab("RaceDelegate", () => {
            GameObject row = Build.Object("RaceDelegate", null, UILayer);
            row.AddComponent<QuickPlayTrackDelegate>();
            row.AddComponent<ObjectSlider>();
            return row;
        });

        // One cup node prefab serves the render range, the tournaments screen and the team cup
        // screen. Its CupEventDelegate points at the TournamentDelegate on the same object.
        GameObject cupNode = Build.Prefab("CupNode", () => {
            GameObject node = Build.Object("CupNode", null, UILayer);
            node.AddComponent<CupEventDelegate>().TournamentDelegate = node.AddComponent<TournamentDelegate>();
            Build.Box(node, new Vector3(80f, 80f, 1f), true);
            return node;
        });
        // The link prefab is made through Build.Prefab, but its return value is not kept here.
        Build.Prefab("TournamentNodeLink", () => {
            GameObject link = Build.Object("TournamentNodeLink", null, UILayer);
            link.AddComponent<TournamentNodeLink>().Line = Build.Child<EventLinkPrefab>(link.transform, "Line");
            return link;
        });
        UIStateTournaments cups = (UIStateTournaments)screens[typeof(UIStateTournaments)];
        // The scroll view sits under a Map object and is given a UIPanel.
        cups.ScrollView = Build.Child<UIScrollView>(Build.Object("Map", cups.transform, UILayer).transform, "ScrollView");
        cups.ScrollView.gameObject.AddComponent<UIPanel>();
        cups.RenderRange = Build.Child<RenderCareerRange>(cups, "RenderRange");
        cups.RenderRange.NodePrefab = cupNode;
        // The render range and the tournaments screen share the same scroll view.
        cups.RenderRange.ScrollView = cups.ScrollView;
        cups.TournamentDelegatePrefab = cupNode;
        cups.FriendPrefab = Build.Prefab("FriendIcon", () => {
            GameObject friend = Build.Object("FriendIcon", null, UILayer);
            friend.AddComponent<FriendProgressIndicator>();
            Build.Box(friend, new Vector3(60f, 60f, 1f), true);
            return friend;
        });
        ((UIStateTeamCup)screens[typeof(UIStateTeamCup)]).TournamentDelegatePrefab = cupNode;
        return root;
    }

    // Radio buttons: each choice is a button carrying its RadioButtonItem, named after the choice.
    static RadioButton Radio(Transform parent, string name, params string[] choices)
    {
        // Each choice becomes a child object on the parent's layer, named after the choice.
        RadioButton radio = Build.Child<RadioButton>(parent, name);
        radio.Buttons = new List<GameObject>();
        foreach (string choice in choices)
        {
            GameObject go = Build.Object(choice, radio.transform, parent.gameObject.layer);
            // The item's Button is the PRButton on the same object.
            go.AddComponent<RadioButtonItem>().Button = go.AddComponent<PRButton>();
            radio.Buttons.Add(go);
        }
        return radio;
    }

    static RaceParticipantsList ParticipantsList(Transform parent, GameObject row)
    {
        // Every list is named Participants under its parent, and all of them share one row prefab.
        RaceParticipantsList list = Build.Child<RaceParticipantsList>(parent, "Participants");
        list.ParticipantPrefab = row;
        return list;
    }

    /// <summary>
    /// The touch controls: left, right and the two boost areas have colliders on the UI layer,
    /// which ControlScheme finds with rays from the UI camera.
    /// </summary>
    static GameObject BuildDrivingControls(Transform parent, Camera uiCamera)
    {
        GameObject controls = Build.Object("DrivingControls", parent, UILayer);
        ControlScheme scheme = controls.AddComponent<ControlScheme>();
        scheme.UICamera = uiCamera;
        // Each area is a 300 by 300 box, 10 deep, with its collider, placed at the given local
        // position on layer 8.
        GameObject Area(string name, float x, float y)
        {
            GameObject area = Build.Object(name, controls.transform, UILayer);
            area.transform.localPosition = new Vector3(x, y, 0f);
            Build.Box(area, new Vector3(300f, 300f, 10f), true);
            return area;
        }
        // Steering areas sit low on each side at x ±480, y −200, and boost areas higher at y 150.
        // At one unit a pixel these are pixel offsets from the screen centre.
        scheme.Left = Area("Left", -480f, -200f);
        scheme.Right = Area("Right", 480f, -200f);
        scheme.BoostLeft = Area("BoostLeft", -480f, 150f);
        scheme.BoostRight = Area("BoostRight", 480f, 150f);
        // BoostButton and DamageMeter are built under the controls but not handed to the scheme.
        Build.Child<BoostButton>(controls.transform, "BoostButton");
        Build.Child<DamageMeter>(controls.transform, "DamageMeter");
        return controls;
    }
}
