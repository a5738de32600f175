/*
 * Builds the main menu scene and the loading screen. BuildMenu adds the shared objects, a main
 * camera with a Cinemachine brain, a dolly camera rig with three smooth paths, and one canvas
 * holding the main, lobby, options and credits panels, a selection frame and a fade. It then hands
 * panels, paths, camera, cart and EventSystem to Menu, Lobby, InputUi, SelectedButton and
 * OptionsSettings through Set, after which BuildMenuScenery and BuildPathTools add world objects.
 * MenuButton, MakeSlider, MakeToggle, MakeDropdown, CameraPath and Wall build the repeated pieces.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using PathCreation;
using PathCreation.Examples;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Tag strings used as they stand; MenuButton writes one of them onto each menu button, and
        /// the options switch button gets the plain tag Button instead.
        /// </summary>
        const string TagPlay = "Button_Play_Audio_Control_Resume";
        const string TagSmall = "Button_1v1_2v2_3v3_Credit_Reset_Return";
        const string TagSettings = "Button_General_Settings";
        const string TagQuit = "Button_Quit";

        /// <summary>
        /// The main menu: menu canvas (main, lobby, options and credits panels, selection frame, fade), the
        /// camera rig moving between panels, the secret code cubes, the chickens of the scenery and the path tools.
        /// </summary>
        static void BuildMenu()
        {
            // Keeps the default TwoVTwo format and holds on to the EventSystem for the wiring at
            // the end.
            EventSystem eventSystem = AddCommon();
            // Finds the Volume that AddCommon just created; BuildMenu adds no other Volume, so
            // this is the one handed to GeneralSettings.
            Volume postProcess = UnityEngine.Object.FindObjectOfType<Volume>();

            // With a brain on it, this camera follows whichever virtual camera is live, here
            // vCamMenu; it starts at the same point as the first waypoint of each path.
            GameObject mainCamera = Obj("Main Camera", null, new Vector3(0f, 2f, -10f), typeof(Camera), typeof(CinemachineBrain));
            mainCamera.tag = "MainCamera";

            // Camera rig: the dolly camera, its three paths (Local, Options, Credits) and the cart, one parent.
            Transform rig = Obj("MenuCameraRig", null).transform;
            // All three paths start at (0, 2, -10), where the main camera and vCamMenu stand, so
            // moving onto any path begins without a jump. Local runs straight ahead along z to 4,
            // Options bends right to x 6, and Credits bends left to x -6.
            CinemachineSmoothPath local = CameraPath("LocalPath", rig, new Vector3(0f, 2f, -10f), new Vector3(0f, 2f, -6f), new Vector3(0f, 2f, -2f), new Vector3(0f, 2f, 4f));
            CinemachineSmoothPath optionsPath = CameraPath("OptionsPath", rig, new Vector3(0f, 2f, -10f), new Vector3(3f, 2f, -10f), new Vector3(6f, 2f, -8f));
            CinemachineSmoothPath creditsPath = CameraPath("CreditsPath", rig, new Vector3(0f, 2f, -10f), new Vector3(-3f, 2f, -10f), new Vector3(-6f, 2f, -8f));
            GameObject vCam = Obj("vCamMenu", rig, new Vector3(0f, 2f, -10f), typeof(CinemachineVirtualCamera), typeof(CinemachineTrackedDolly));
            CinemachineVirtualCamera vCamMenu = vCam.GetComponent<CinemachineVirtualCamera>();
            CinemachineTrackedDolly dolly = vCam.GetComponent<CinemachineTrackedDolly>();
            // The dolly starts on Local at position 0, its first waypoint, and the cart runs on
            // the same path.
            dolly.m_Path = local;
            dolly.m_PathPosition = 0f;
            CinemachineDollyCart cart = Obj("DollyCart", rig, new Vector3(0f, 2f, -10f), typeof(CinemachineDollyCart)).GetComponent<CinemachineDollyCart>();
            cart.m_Path = local;

            // Menu canvas and its panels.
            GameObject canvas = Ui("MenuCanvas", null, typeof(Canvas), typeof(CanvasGroup), typeof(Menu), typeof(InputUi), typeof(SelectedButton), typeof(MenuInputChecker));
            Menu menu = canvas.GetComponent<Menu>();
            InputUi inputUi = canvas.GetComponent<InputUi>();
            SelectedButton selected = canvas.GetComponent<SelectedButton>();

            // Each panel has its own Canvas; InputUi later receives those four canvases in the
            // order main, lobby, credits, options.
            GameObject main = Ui("MainMenu", canvas.transform, typeof(Canvas));
            Text("Title", main.transform, "Chicken Fuse", new Vector3(0f, 350f, 0f));
            // These four main buttons are made with no click handlers; their listeners are added
            // once the other panels exist.
            Button playLocal = MenuButton("PlayLocal", main.transform, "Play Local", TagPlay, new Vector3(0f, 150f, 0f), menu);
            Button options = MenuButton("Options", main.transform, "Options", TagSettings, new Vector3(0f, 50f, 0f), menu);
            Button credits = MenuButton("Credits", main.transform, "Credits", TagSmall, new Vector3(0f, -50f, 0f), menu);
            Button quit = MenuButton("Quit", main.transform, "Quit", TagQuit, new Vector3(0f, -150f, 0f), menu);

            // Lobby panel: the format buttons; Play takes an int, so each button calls it through a small lambda.
            GameObject lobbyPanel = Ui("LobbyPanel", canvas.transform, typeof(Canvas), typeof(Lobby));
            Lobby lobby = lobbyPanel.GetComponent<Lobby>();
            Text("LobbyTitle", lobbyPanel.transform, "Choose a format", new Vector3(0f, 250f, 0f));
            Button oneVOne = MenuButton("1v1", lobbyPanel.transform, "1 vs 1", TagSmall, new Vector3(-300f, 0f, 0f), menu);
            Button twoVTwo = MenuButton("2v2", lobbyPanel.transform, "2 vs 2", TagSmall, new Vector3(0f, 0f, 0f), menu);
            Button threeVThree = MenuButton("3v3", lobbyPanel.transform, "3 vs 3", TagSmall, new Vector3(300f, 0f, 0f), menu);
            // Each lambda fixes the number passed to lobby.Play: 1, 2 or 3 for the three format
            // buttons.
            oneVOne.onClick.AddListener(() => lobby.Play(1));
            twoVTwo.onClick.AddListener(() => lobby.Play(2));
            threeVThree.onClick.AddListener(() => lobby.Play(3));

            // Options panel: tab buttons, the three tab roots, the return button.
            GameObject optionsPanel = Ui("OptionsPanel", canvas.transform, typeof(Canvas), typeof(OptionsSettings));
            OptionsSettings optionsSettings = optionsPanel.GetComponent<OptionsSettings>();
            Text("OptionsTitle", optionsPanel.transform, "Options", new Vector3(0f, 400f, 0f));
            // Each tab button calls its own OptionsSettings method; rebindTab is kept because
            // InputUi and SelectedButton both list it.
            Button rebindTab = MenuButton("ControlsTab", optionsPanel.transform, "Controls", TagPlay, new Vector3(-300f, 300f, 0f), menu, optionsSettings.RebindIsActive);
            MenuButton("SoundTab", optionsPanel.transform, "Sound", TagPlay, new Vector3(0f, 300f, 0f), menu, optionsSettings.SoundIsActive);
            MenuButton("GeneralTab", optionsPanel.transform, "General", TagSettings, new Vector3(300f, 300f, 0f), menu, optionsSettings.GeneralIsActive);
            // Two handlers: the menu's return move, then InputUi.MenuSelectedUi.
            Button optionsReturn = MenuButton("Return", optionsPanel.transform, "Return", TagSmall, new Vector3(0f, -400f, 0f), menu, menu.ReturnFromOptionsToMenu, inputUi.MenuSelectedUi);

            GameObject rebind = Ui("Controls", optionsPanel.transform);
            // The gamepad view starts shown and the keyboard view hidden, which matches the switch
            // button starting on the GamepadButton sprite, the same art OptionsSettings later gets
            // as spriteGamepadButton.
            GameObject gamepadView = Ui("GamepadControls", rebind.transform, typeof(Image));
            gamepadView.GetComponent<Image>().sprite = Art("GamepadControls");
            GameObject keyboardView = Ui("KeyboardControls", rebind.transform, typeof(Image));
            keyboardView.GetComponent<Image>().sprite = Art("KeyboardMouseControls");
            keyboardView.SetActive(false);
            Button switchButton = MenuButton("SwitchControls", rebind.transform, "Switch", "Button", new Vector3(0f, -250f, 0f), menu, optionsSettings.SwitchGamePad_Mouse);
            switchButton.image.sprite = Art("GamepadButton");

            GameObject sound = Ui("Sound", optionsPanel.transform);
            // The captions are kept as GameObjects because OptionsSettings receives them under the
            // names MainValue, Music and FxValue.
            GameObject mainValue = Text("MainValue", sound.transform, "Main volume", new Vector3(-300f, 100f, 0f)).gameObject;
            GameObject music = Text("Music", sound.transform, "Music", new Vector3(-300f, 0f, 0f)).gameObject;
            GameObject fxValue = Text("FxValue", sound.transform, "Effects", new Vector3(-300f, -100f, 0f)).gameObject;
            // The volume sliders run from 0 to 10, start at 5 and get no listener here;
            // OptionsSettings receives the array as sliderValue in the order main, music, effects.
            Slider[] volumes =
            {
                MakeSlider("MainSlider", sound.transform, 0f, 10f, 5f, new Vector3(100f, 100f, 0f)),
                MakeSlider("MusicSlider", sound.transform, 0f, 10f, 5f, new Vector3(100f, 0f, 0f)),
                MakeSlider("FxSlider", sound.transform, 0f, 10f, 5f, new Vector3(100f, -100f, 0f))
            };

            GameObject general = Ui("General", optionsPanel.transform, typeof(GeneralSettings));
            GeneralSettings gs = general.GetComponent<GeneralSettings>();
            Set(gs, "postProcess", postProcess);
            // Contrast and saturation run from -100 to 100 and start at 0; a change on either
            // slider calls the matching GeneralSettings method.
            Set(gs, "sliderContrast", MakeSlider("ContrastSlider", general.transform, -100f, 100f, 0f, new Vector3(0f, 200f, 0f), gs.SlideContrast));
            Set(gs, "sliderSaturation", MakeSlider("SaturationSlider", general.transform, -100f, 100f, 0f, new Vector3(0f, 140f, 0f), gs.SlideSaturation));
            // The resolution dropdown starts at index 1, "1920x1080"; the motion blur quality
            // dropdown below starts at index 2, "Low".
            Set(gs, "screenResolution", MakeDropdown("ResolutionDropdown", general.transform, 1, new Vector3(0f, 80f, 0f), gs.SwitchScreenResolution,
                "2560x1440", "1920x1080", "1280x720", "854x480", "640x360"));
            Set(gs, "motionBlurQuality", MakeDropdown("MotionBlurQualityDropdown", general.transform, 2, new Vector3(0f, 20f, 0f), gs.SwitchMotionBlurQuality,
                "High", "Medium", "Low"));
            // All six toggles start on; MakeToggle adds the listener after setting isOn, so
            // building them does not call the GeneralSettings handlers.
            Set(gs, "toggleBloom", MakeToggle("BloomToggle", general.transform, "Bloom", true, new Vector3(-200f, -60f, 0f), gs.EnableBloom));
            Set(gs, "toggleDepthOfField", MakeToggle("DepthOfFieldToggle", general.transform, "Depth of field", true, new Vector3(-200f, -120f, 0f), gs.EnableDepthOfField));
            Set(gs, "toggleFilmGrain", MakeToggle("FilmGrainToggle", general.transform, "Film grain", true, new Vector3(-200f, -180f, 0f), gs.EnableFilmGrain));
            Set(gs, "toggleVsync", MakeToggle("VsyncToggle", general.transform, "Vsync", true, new Vector3(200f, -60f, 0f), gs.SetVSync));
            Set(gs, "toggleFullScreen", MakeToggle("FullscreenToggle", general.transform, "Fullscreen", true, new Vector3(200f, -120f, 0f), gs.EnableFullScreen));
            Set(gs, "toggleMotionBlur", MakeToggle("MotionBlurToggle", general.transform, "Motion blur", true, new Vector3(200f, -180f, 0f), gs.EnableMotionBlur));
            // Deactivated only after their children are built, so the options panel opens on the
            // Controls tab.
            sound.SetActive(false);
            general.SetActive(false);

            Set(optionsSettings, "sliderValue", volumes);
            // The three tab roots go to OptionsSettings as empty and to Menu as generals, both in
            // the order controls, sound, general.
            Set(optionsSettings, "empty", new[] { rebind, sound, general });
            Set(optionsSettings, "MainValue", mainValue);
            Set(optionsSettings, "FxValue", fxValue);
            Set(optionsSettings, "Music", music);
            Set(optionsSettings, "_gamepad", gamepadView);
            Set(optionsSettings, "_keybourdAndMouse", keyboardView);
            Set(optionsSettings, "buttonSwitchGamePadAndMouse", switchButton);
            Set(optionsSettings, "spriteGamepadButton", Art("GamepadButton"));
            Set(optionsSettings, "spriteKeyboardAndMouseButton", Art("KeyboardMouseButton"));

            // Credits panel.
            GameObject creditsPanel = Ui("CreditsPanel", canvas.transform, typeof(Canvas));
            Text("CreditsTitle", creditsPanel.transform, "Credits", new Vector3(0f, 300f, 0f));
            Text("CreditsNames", creditsPanel.transform, "Game design, code, art and sound: the team", new Vector3(0f, 100f, 0f));
            // A second button named Return, wired like the options one but with the credits return
            // move.
            Button creditsReturn = MenuButton("Return", creditsPanel.transform, "Return", TagSmall, new Vector3(0f, -300f, 0f), menu, menu.ReturnFromCreditsToMenu, inputUi.MenuSelectedUi);

            // Main menu buttons: the menu's move, then the selection handed to the panel that opens.
            playLocal.onClick.AddListener(menu.ClickButtonPlayLocal);
            // Added after ClickButtonPlayLocal, so on each click the selection hand-off runs after
            // the menu's move, as with the options and credits pairs below; Quit gets only the
            // menu call.
            playLocal.onClick.AddListener(selected.SingleSelectedUi);
            options.onClick.AddListener(menu.ClickButtonOptions);
            options.onClick.AddListener(selected.OptionSelectedUi);
            credits.onClick.AddListener(menu.ClickButtonCredits);
            credits.onClick.AddListener(selected.CreditSelectedUi);
            quit.onClick.AddListener(menu.ClickButtonQuit);

            // The selection frame, over the panels, and the fade that clears the menu at start.
            GameObject frame = Ui("Frame", canvas.transform, typeof(Image));
            // Created after all the panels so it draws over them, and raycastTarget is off so it
            // never blocks clicks on the buttons it frames.
            frame.GetComponent<Image>().sprite = Art("FramePlay");
            frame.GetComponent<Image>().raycastTarget = false;
            // Created last, so it sits above the frame and the panels; it is black and sized 1920
            // by 1080.
            GameObject fade = Ui("Fade", canvas.transform, typeof(Image), typeof(Fade));
            fade.GetComponent<Image>().color = Color.black;
            ((RectTransform)fade.transform).sizeDelta = new Vector2(1920f, 1080f);

            // Menu gets every panel, the tab roots, the virtual camera, the three paths in the
            // order Local, Options, Credits, the EventSystem, the cart and the play button.
            Set(menu, "options", optionsPanel);
            Set(menu, "lobby", lobbyPanel);
            Set(menu, "menuPrincipal", main);
            Set(menu, "credits", creditsPanel);
            Set(menu, "generals", new List<GameObject> { rebind, sound, general });
            Set(menu, "vCamMenu", vCamMenu);
            Set(menu, "paths", new[] { local, optionsPath, creditsPath });
            Set(menu, "eventSystem", eventSystem);
            Set(menu, "cart", cart);
            Set(menu, "buttonLocal", playLocal);

            // Lobby's grangePath is the same Local path the dolly and the cart start on.
            Set(lobby, "mainCam", mainCamera.GetComponent<Camera>());
            Set(lobby, "vCamMenu", vCamMenu);
            Set(lobby, "eventSystem", eventSystem);
            Set(lobby, "buttonLocal", playLocal);
            Set(lobby, "frame", frame);
            Set(lobby, "grangePath", local);

            // InputUi and SelectedButton get the same four buttons, but with rebindTab and
            // creditsReturn in swapped places, so a change to one array does not carry over to the
            // other.
            Set(inputUi, "button", new[] { playLocal, oneVOne, creditsReturn, rebindTab });
            Set(inputUi, "eventSystem", eventSystem);
            Set(inputUi, "canvas", new[] { main.GetComponent<Canvas>(), lobbyPanel.GetComponent<Canvas>(), creditsPanel.GetComponent<Canvas>(), optionsPanel.GetComponent<Canvas>() });

            Set(selected, "frame", frame);
            // Frame sprites in the same order as the four tag constants: play, small, settings,
            // quit.
            Set(selected, "frameImages", new[] { Art("FramePlay"), Art("FrameSmall"), Art("FrameSettings"), Art("FrameQuit") });
            Set(selected, "button", new[] { playLocal, oneVOne, rebindTab, creditsReturn });
            Set(selected, "eventSystem", eventSystem);

            // World objects come after the canvas wiring; neither call uses anything built above.
            BuildMenuScenery();
            BuildPathTools();
        }

        /// <summary>The secret cubes, the spectators, the bouncing chicken in its pen.</summary>
        static void BuildMenuScenery()
        {
            // Three cubes at x -4, 0 and 4, named SecretCube1 to SecretCube3, added to the list in
            // that order for the checker.
            GameObject secret = Obj("SecretCode", null, typeof(SecretCodeChecker));
            List<SecretCube> cubes = new List<SecretCube>();
            for (int i = 0; i < 3; i++)
            {
                GameObject cube = Obj("SecretCube" + (i + 1), secret.transform, new Vector3(-4f + 4f * i, 3f, 6f), typeof(MeshRenderer), typeof(SecretCube));
                cube.GetComponent<MeshRenderer>().material = Mat("SecretCube");
                cubes.Add(cube.GetComponent<SecretCube>());
            }
            Set(secret.GetComponent<SecretCodeChecker>(), "cubes", cubes);

            // One controller, with Entry, Fly and Celebrate clips, shared by all three spectators.
            RuntimeAnimatorController spectate = new RuntimeAnimatorController(
                new AnimationClip("Entry", 1f), new AnimationClip("Fly", 1.2f), new AnimationClip("Celebrate", 1.5f));
            Transform stands = Obj("Spectators", null, new Vector3(0f, 0f, 20f)).transform;
            for (int i = 0; i < 3; i++)
            {
                GameObject chicken = Obj("SpectatorChicken" + (i + 1), stands, new Vector3(-6f + 6f * i, 0f, 0f), typeof(Animator), typeof(MeshRenderer), typeof(ChickenSpectate));
                chicken.GetComponent<Animator>().runtimeAnimatorController = spectate;
                chicken.GetComponent<MeshRenderer>().material = Mat("Chicken");
            }

            // A pen of trigger walls facing inwards; the chicken turns off them.
            Transform pen = Obj("ChickenPen", null, new Vector3(0f, 0f, 40f)).transform;
            // Each wall sits 15 from the pen centre and is turned to face inwards (north 180,
            // south 0, east -90, west 90); with a thickness of 2 its outer face reaches 16, which
            // the length of 32 spans.
            Wall("WallNorth", pen, new Vector3(0f, 1f, 15f), 180f, new Vector3(32f, 2f, 2f));
            Wall("WallSouth", pen, new Vector3(0f, 1f, -15f), 0f, new Vector3(32f, 2f, 2f));
            Wall("WallEast", pen, new Vector3(15f, 1f, 0f), -90f, new Vector3(2f, 2f, 32f));
            Wall("WallWest", pen, new Vector3(-15f, 1f, 0f), 90f, new Vector3(2f, 2f, 32f));
            // Placed at the pen's x and z with a trigger sphere, so it only ever overlaps the
            // trigger walls.
            GameObject bouncing = Obj("BouncingChicken", null, new Vector3(0f, 1f, 40f), typeof(MeshRenderer), typeof(SphereCollider), typeof(ChickenBouncing));
            bouncing.GetComponent<MeshRenderer>().material = Mat("Chicken");
            bouncing.GetComponent<SphereCollider>().isTrigger = true;
        }

        /// <summary>PathCreation examples: a generated loop with a follower and placed posts, and a spawner.</summary>
        static void BuildPathTools()
        {
            // GeneratePathExample reads waypoint world positions as the creator's local ones: creator at the origin.
            GameObject pathObject = Obj("GeneratedPath", null, typeof(PathCreator), typeof(GeneratePathExample));
            PathCreator creator = pathObject.GetComponent<PathCreator>();
            // A 10 by 10 square from (20, 0, 20) to (30, 0, 30), one waypoint child per corner, in
            // order round the square.
            Vector3[] corners = { new Vector3(20f, 0f, 20f), new Vector3(30f, 0f, 20f), new Vector3(30f, 0f, 30f), new Vector3(20f, 0f, 30f) };
            Transform[] waypoints = new Transform[corners.Length];
            for (int i = 0; i < corners.Length; i++)
            {
                waypoints[i] = Obj("Waypoint" + (i + 1), pathObject.transform, corners[i]).transform;
            }
            GeneratePathExample generator = pathObject.GetComponent<GeneratePathExample>();
            generator.waypoints = waypoints;
            // closedLoop joins the last corner back to the first.
            generator.closedLoop = true;

            // The follower starts on the first corner and loops around the path at speed 5.
            PathFollower follower = Obj("PathFollower", null, corners[0], typeof(MeshRenderer), typeof(PathFollower)).GetComponent<PathFollower>();
            follower.pathCreator = creator;
            follower.speed = 5f;
            follower.endOfPathInstruction = EndOfPathInstruction.Loop;

            PathPlacer placer = Obj("PathPlacer", null, typeof(PathPlacer)).GetComponent<PathPlacer>();
            placer.pathCreator = creator;
            placer.prefab = Prefab(Obj("Post", null, typeof(MeshRenderer)));
            placer.holder = Obj("PlacedPosts", null);
            placer.spacing = 3f;
            // Posts are placed every 3 units along the path, and the placer is hooked to the
            // path's update event, so the posts are placed again each time the path changes.
            creator.pathUpdated += placer.TriggerUpdate;

            PathCreator pathPrefab = Obj("SpawnedPath", null, typeof(PathCreator)).GetComponent<PathCreator>();
            // An open curve through three points in the xz plane, from the origin to (8, 0, 0).
            pathPrefab.bezierPath = new BezierPath(new[] { Vector3.zero, new Vector3(4f, 0f, 2f), new Vector3(8f, 0f, 0f) }, false, PathSpace.xz);
            PathFollower followerPrefab = Obj("SpawnedFollower", null, typeof(MeshRenderer), typeof(PathFollower)).GetComponent<PathFollower>();
            followerPrefab.speed = 3f;
            // Spawned followers turn back at each end instead of looping, at speed 3.
            followerPrefab.endOfPathInstruction = EndOfPathInstruction.Reverse;
            PathSpawner spawner = Obj("PathSpawner", null, typeof(PathSpawner)).GetComponent<PathSpawner>();
            // The spawner gets both templates through Prefab; unlike the PathFollower above, the
            // follower template has no pathCreator set here.
            spawner.pathPrefab = Prefab(pathPrefab.gameObject).GetComponent<PathCreator>();
            spawner.followerPrefab = Prefab(followerPrefab.gameObject).GetComponent<PathFollower>();
            // Two spawn points, children of the spawner, at x -30 with z 20 and z 30.
            spawner.spawnPoints = new[]
            {
                Obj("SpawnPoint1", spawner.transform, new Vector3(-30f, 0f, 20f)).transform,
                Obj("SpawnPoint2", spawner.transform, new Vector3(-30f, 0f, 30f)).transform
            };
        }

        /// <summary>The loading screen shown between scenes.</summary>
        static void BuildLoading()
        {
            // The loading screen keeps the default format and builds no buttons, only a background
            // and a caption.
            AddCommon();
            Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
            GameObject canvas = Ui("LoadingCanvas", null, typeof(Canvas));
            GameObject background = Ui("Background", canvas.transform, typeof(Image));
            background.GetComponent<Image>().sprite = Art("LoadingBackground");
            Text("LoadingText", canvas.transform, "Loading...", new Vector3(0f, -400f, 0f));
        }

        /// <summary>
        /// A tagged button with its caption; hovering selects it (ButtonScript, and Menu for the tags it knows);
        /// a click calls the given handlers.
        /// </summary>
        static Button MenuButton(string name, Transform parent, string caption, string tag, Vector3 position, Menu menu, params UnityAction[] onClick)
        {
            // Every menu button, the switch button included, is 260 by 70 with the Button sprite
            // and a centred caption.
            GameObject go = Ui(name, parent, typeof(Image), typeof(Button), typeof(ButtonScript), typeof(EventTrigger));
            go.tag = tag;
            go.transform.localPosition = position;
            ((RectTransform)go.transform).sizeDelta = new Vector2(260f, 70f);
            go.GetComponent<Image>().sprite = Art("Button");
            Text("Label", go.transform, caption, Vector3.zero);
            ButtonScript script = go.GetComponent<ButtonScript>();
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            // Two PointerEnter entries, ButtonScript's first and then Menu's, each given the
            // button object itself.
            trigger.Add(EventTriggerType.PointerEnter, _ => script.MouseEnterButton(go));
            trigger.Add(EventTriggerType.PointerEnter, _ => menu.MouseEnterButton(go));
            Button button = go.GetComponent<Button>();
            // Handlers are attached in argument order, and UnityEvent listeners run in the order
            // they were added.
            foreach (UnityAction call in onClick)
            {
                button.onClick.AddListener(call);
            }
            return button;
        }

        static Slider MakeSlider(string name, Transform parent, float min, float max, float value, Vector3 position, UnityAction<float> onChanged = null)
        {
            Slider slider = Ui(name, parent, typeof(Image), typeof(Slider)).GetComponent<Slider>();
            slider.transform.localPosition = position;
            // Minimum and maximum are set before value because Slider clamps value to its range,
            // so a 5 set first would be clamped by the default 0 to 1 range. The listener is added
            // last, so the starting value does not call it.
            slider.minValue = min;
            slider.maxValue = max;
            slider.value = value;
            if (onChanged != null)
            {
                slider.onValueChanged.AddListener(onChanged);
            }
            return slider;
        }

        static Toggle MakeToggle(string name, Transform parent, string caption, bool isOn, Vector3 position, UnityAction<bool> onChanged)
        {
            Toggle toggle = Ui(name, parent, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            toggle.transform.localPosition = position;
            toggle.GetComponent<Image>().sprite = Art("Checkbox");
            Text("Label", toggle.transform, caption, new Vector3(80f, 0f, 0f));
            toggle.isOn = isOn;
            // The listener is added after isOn, so the starting state does not call it; the
            // caption sits 80 to the right of the box.
            toggle.onValueChanged.AddListener(onChanged);
            return toggle;
        }

        static TMP_Dropdown MakeDropdown(string name, Transform parent, int value, Vector3 position, UnityAction<int> onChanged, params string[] choices)
        {
            TMP_Dropdown dropdown = Ui(name, parent, typeof(Image), typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
            dropdown.transform.localPosition = position;
            // The caption starts empty. Options are added before value so the index refers to an
            // existing choice, and the listener comes last so the starting index does not call it.
            dropdown.captionText = Text("Label", dropdown.transform, "", Vector3.zero);
            dropdown.AddOptions(new List<string>(choices));
            dropdown.value = value;
            dropdown.onValueChanged.AddListener(onChanged);
            return dropdown;
        }

        static CinemachineSmoothPath CameraPath(string name, Transform parent, params Vector3[] points)
        {
            CinemachineSmoothPath path = Obj(name, parent, typeof(CinemachineSmoothPath)).GetComponent<CinemachineSmoothPath>();
            // Starts from default waypoints; writing m_Waypoints[i].position works because
            // Waypoint is a struct and an array element is changed in place.
            path.m_Waypoints = new CinemachineSmoothPath.Waypoint[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                path.m_Waypoints[i].position = points[i];
            }
            return path;
        }

        static void Wall(string name, Transform parent, Vector3 position, float yaw, Vector3 size)
        {
            GameObject wall = Obj(name, parent, position, typeof(BoxCollider));
            // Yaw only, about the local y axis; as a trigger the collider reports overlaps but
            // stops nothing.
            wall.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
            wall.GetComponent<BoxCollider>().size = size;
            wall.GetComponent<BoxCollider>().isTrigger = true;
        }
    }
}
