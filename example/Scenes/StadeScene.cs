using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using PathCreation;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The Stade scene: the match. The field lies on x/z, about 40 wide (x) and 60 long (z); blue plays
    /// on the z &lt; 0 side, red on z &gt; 0, and the game camera looks along -x, so blue is on the left
    /// of the screen. Keyboard player: wasd/arrows move, space action (slap, hold to charge, release to
    /// throw), e pass, f dash, q switch, r bonus, escape pause; debug u (boom), i (AI pause), 1-4 bonuses.
    /// </summary>
    public static partial class Scenes
    {
        static void BuildStade()
        {
            Stade.Build();
        }

        /// <summary>The Stade builder's parts, kept apart so their names do not meet the other builders' helpers.</summary>
        static class Stade
        {
            public static void Build()
            {
                EventSystem eventSystem = AddCommon();
                Obj("DataManager", null, typeof(DataManager));

                List<DelegateTest> bonus = new List<DelegateTest>
                {
                    Bonus<TractorBuff>("BonusTractor"), Bonus<ShieldBuff>("BonusShield"), Bonus<SpeedBuff>("BonusSpeed"), Bonus<DashBuff>("BonusDash")
                };

                // Field: cages at each end, walls around, the tractor spawn and its paths.
                Transform terrain = Obj("Terrain", null).transform;
                Transform blueCage = Box("BlueCage", terrain, new Vector3(0f, 0f, -31f), new Vector3(12f, 4f, 4f), typeof(Cage)).transform;
                Transform redCage = Box("RedCage", terrain, new Vector3(0f, 0f, 31f), new Vector3(12f, 4f, 4f), typeof(Cage)).transform;
                blueCage.GetComponent<BoxCollider>().isTrigger = true;
                redCage.GetComponent<BoxCollider>().isTrigger = true;
                Box("WallNorth", terrain, new Vector3(-23f, 0f, 0f), new Vector3(6f, 4f, 74f), typeof(Wall));
                Box("WallSouth", terrain, new Vector3(23f, 0f, 0f), new Vector3(6f, 4f, 74f), typeof(Wall));
                Box("WallBlue", terrain, new Vector3(0f, 0f, -36f), new Vector3(52f, 4f, 6f), typeof(Wall));
                Box("WallRed", terrain, new Vector3(0f, 0f, 36f), new Vector3(52f, 4f, 6f), typeof(Wall));
                // Crates that slaps wear down.
                foreach (float x in new[] { -14f, 14f })
                {
                    GameObject crate = Obj("BonusCrate", terrain, new Vector3(x, 0f, 0f), typeof(SphereCollider), typeof(BonusContainer));
                    crate.GetComponent<SphereCollider>().isTrigger = true;
                    crate.GetComponent<BonusContainer>().hp = 3;
                }
                Obj("TractorSpawn", terrain, new Vector3(-16f, 0f, -26f), typeof(TractorSpawn)).GetComponent<TractorSpawn>().tractor = TractorPrefab();
                Transform pathes = Obj("TractorPathes", null).transform;
                TractorPath("PathAround", pathes, new Vector3(-16f, 0f, -26f), new Vector3(16f, 0f, -26f), new Vector3(16f, 0f, 26f), new Vector3(-16f, 0f, 26f));
                TractorPath("PathDiamond", pathes, new Vector3(0f, 0f, -27f), new Vector3(17f, 0f, 0f), new Vector3(0f, 0f, 27f), new Vector3(-17f, 0f, 0f));
                TractorPath("PathCentre", pathes, new Vector3(-9f, 0f, -15f), new Vector3(9f, 0f, -15f), new Vector3(9f, 0f, 15f), new Vector3(-9f, 0f, 15f));

                // The map: spawn points, back of each camp, cages, board, chicken spawn, marker references.
                Map map = Obj("Map", null, typeof(Map)).GetComponent<Map>();
                map.blue = Side("Blue", map.transform, -1f, blueCage);
                map.red = Side("Red", map.transform, 1f, redCage);
                map.board = Obj("Board", map.transform, new Vector3(-22f, 8f, 0f), typeof(Board));
                map.chickenPos = Obj("ChickenPos", map.transform, Vector3.zero).transform;
                map.Pc1 = Obj("Pc1", map.transform, new Vector3(-20f, 0f, -33f));
                map.Pc2 = Obj("Pc2", map.transform, new Vector3(20f, 0f, 33f));

                // Spectator chickens in the stands behind the far wall.
                RuntimeAnimatorController spectate = new RuntimeAnimatorController(new AnimationClip("Fly", 1f), new AnimationClip("Celebrate", 1.5f));
                Transform stands = Obj("Stands", null).transform;
                for (int i = 0; i < 4; i++)
                {
                    GameObject s = Obj("Spectator" + i, stands, new Vector3(-26f, 3f, -18f + 12f * i), typeof(Animator), typeof(MeshRenderer), typeof(ChickenSpectate));
                    s.GetComponent<Animator>().runtimeAnimatorController = spectate;
                }

                // Cameras: the intro travellings, the game camera, the victory camera, the gif rig, the main camera.
                Transform cameras = Obj("Cameras", null).transform;
                CinemachineVirtualCamera gameCam = VCam("GameCamera", cameras, new Vector3(24f, 30f, 0f), 9, map.chickenPos);
                gameCam.m_Follow = map.chickenPos;
                GameObject gameCamGo = gameCam.gameObject;
                gameCamGo.AddComponent<CinemachineTransposer>().m_FollowOffset = new Vector3(24f, 30f, 0f);
                gameCamGo.AddComponent<CinemachineBasicMultiChannelPerlin>();
                Set(gameCamGo.AddComponent<CameraMouvement>(), "vcam", gameCam);
                CameraShake shake = gameCamGo.AddComponent<CameraShake>();
                Set(shake, "shakeIntensity", 3f);
                Set(shake, "shakeFrequency", 2f);
                shake.timing = 0.5f;
                CameraTravellingsHandler travellings = Obj("CameraTravellings", cameras, typeof(CameraTravellingsHandler)).GetComponent<CameraTravellingsHandler>();
                Set(travellings, "travellingCameras", new[]
                {
                    VCam("IntroFromSky", travellings.transform, new Vector3(30f, 70f, 0f), 0, map.chickenPos),
                    VCam("PanoramicEnviro", travellings.transform, new Vector3(45f, 20f, -45f), 0, map.chickenPos),
                    VCam("FocusOnBlue", travellings.transform, new Vector3(12f, 6f, -18f), 0, blueCage),
                    VCam("FocusOnRed", travellings.transform, new Vector3(12f, 6f, 18f), 0, redCage),
                    VCam("OutroFromSky", travellings.transform, new Vector3(40f, 50f, 0f), 0, map.chickenPos)
                });
                Set(travellings, "gameCamera", gameCam);
                Set(travellings, "travellingDuration", 3f);
                CinemachineVirtualCamera victoryCam = VCam("VCamVictory", cameras, new Vector3(10f, 4f, 0f), 0, map.chickenPos);
                GameObject gif = Obj("CameraGif", cameras, typeof(CameraGif));
                Set(gif.GetComponent<CameraGif>(), "isMoving", true);
                Set(gif.GetComponent<CameraGif>(), "frameNumber", 90);
                CinemachineSmoothPath gifPath = Obj("GifPath", gif.transform, typeof(CinemachineSmoothPath)).GetComponent<CinemachineSmoothPath>();
                gifPath.m_Waypoints = new[] { new Vector3(30f, 15f, 0f), new Vector3(20f, 20f, -35f), new Vector3(-30f, 25f, 0f), new Vector3(20f, 20f, 35f), new Vector3(30f, 15f, 0f) }
                    .Select(p => new CinemachineSmoothPath.Waypoint { position = p }).ToArray();
                CinemachineVirtualCamera gifCam = VCam("GifCamera", gif.transform, new Vector3(30f, 15f, 0f), 1, map.chickenPos);
                gifCam.gameObject.AddComponent<CinemachineTrackedDolly>().m_Path = gifPath;
                GameObject mainCamera = Obj("Main Camera", null, new Vector3(24f, 30f, 0f), typeof(Camera), typeof(CinemachineBrain));
                mainCamera.tag = "MainCamera";

                // The match manager and its prefabs.
                Team team = Obj("Team", null, typeof(Team)).GetComponent<Team>();
                Set(team, "characterPrefab", CharacterPrefab(bonus));
                Set(team, "humanPrefab", PlayerPrefab<Human>("Human", bonus));
                Set(team, "aiPrefab", PlayerPrefab<AIPlayer>("AIPlayer", bonus));
                Prefab(team.gameObject);
                MatchManager match = Obj("MatchManager", null, typeof(MatchManager)).GetComponent<MatchManager>();
                Set(match, "cameraMouvement", gameCamGo.GetComponent<CameraMouvement>());
                Set(match, "matchDuration", 90f);
                Set(match, "minChickenTimer", 8f);
                Set(match, "maxChickenTimer", 14f);
                Set(match, "teamSize", 2);
                Set(match, "teamColors", new[] { Mat("TeamBlue"), Mat("TeamRed") });
                Set(match, "teamPrefab", team.gameObject);
                Set(match, "chickenPrefab", ChickenPrefab());
                Set(match, "VCamVictory", victoryCam);
                Set(match, "ghostNames", new List<string> { "Casper", "Boo", "Spooky", "Wisp" });
                Set(match, "robotNames", new List<string> { "Bolt", "Gizmo", "Rusty", "Servo" });
                Set(match, "alienNames", new List<string> { "Zorg", "Blip", "Xeno", "Quark" });
                match.map = map;
                match.isDebugsInputEnable = true;
                match.winVFX = Prefab(Obj("WinVFX", null, typeof(ParticleSystem)));

                BuildHud(eventSystem);
            }

            static T Bonus<T>(string name) where T : DelegateTest
            {
                T asset = ScriptableObject.CreateInstance<T>();
                asset.name = name;
                asset.bonusImage = Mat(name);
                return asset;
            }

            static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, params Type[] types)
            {
                GameObject go = Obj(name, parent, position, types.Append(typeof(BoxCollider)).ToArray());
                go.GetComponent<BoxCollider>().size = size;
                go.GetComponent<BoxCollider>().center = new Vector3(0f, size.y / 2f, 0f);
                return go;
            }

            /// <summary>One side of the map; sign -1 is the blue half (z &lt; 0), 1 the red half.</summary>
            static MapTeam Side(string name, Transform parent, float sign, Transform cage)
            {
                Transform side = Obj(name, parent).transform;
                return new MapTeam
                {
                    spawnPos = new List<Transform>
                    {
                        Obj(name + "Spawn0", side, new Vector3(-8f, 0f, 12f * sign)).transform,
                        Obj(name + "Spawn1", side, new Vector3(8f, 0f, 12f * sign)).transform,
                        Obj(name + "Spawn2", side, new Vector3(0f, 0f, 8f * sign)).transform
                    },
                    fondCamp = Obj(name + "FondCamp", side, new Vector3(0f, 0f, 24f * sign)).transform,
                    cage = cage
                };
            }

            static void TractorPath(string name, Transform parent, params Vector3[] points)
            {
                Obj(name, parent, typeof(PathCreator)).GetComponent<PathCreator>().bezierPath = new BezierPath(points, true, PathSpace.xz);
            }

            static CinemachineVirtualCamera VCam(string name, Transform parent, Vector3 position, int priority, Transform lookAt)
            {
                CinemachineVirtualCamera vcam = Obj(name, parent, position, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
                vcam.Priority = priority;
                vcam.m_LookAt = lookAt;
                return vcam;
            }

            static GameObject TractorPrefab()
            {
                GameObject tractor = Obj("Tractor", null, typeof(MeshRenderer), typeof(TractorBonus), typeof(BoxCollider), typeof(Rigidbody), typeof(Animator));
                tractor.GetComponent<BoxCollider>().size = new Vector3(4f, 3f, 6f);
                tractor.GetComponent<BoxCollider>().center = new Vector3(0f, 1.5f, 0f);
                tractor.GetComponent<Rigidbody>().isKinematic = true;
                TractorBonus bonus = tractor.GetComponent<TractorBonus>();
                bonus.anim = tractor.GetComponent<Animator>();
                bonus.boom1 = Obj("boomanim", tractor.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
                bonus.boom2 = Obj("boomanim2", tractor.transform, new Vector3(0f, 2f, 0f), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
                foreach (float side in new[] { -1.5f, 1.5f })
                {
                    Obj("WheelFront", tractor.transform, new Vector3(side, 0.5f, 2f), typeof(TractorWheel));
                    Obj("WheelBack", tractor.transform, new Vector3(side, 0.8f, -2f), typeof(WheelMove));
                }
                foreach (TractorWheel wheel in tractor.GetComponentsInChildren<TractorWheel>())
                {
                    Obj("Tire", wheel.transform, typeof(WheelMove));
                }
                return Prefab(tractor);
            }

            static GameObject ChickenPrefab()
            {
                GameObject chicken = Obj("Poule", null, typeof(Poule), typeof(NavMeshAgent), typeof(SphereCollider));
                NavMeshAgent agent = chicken.GetComponent<NavMeshAgent>();
                agent.speed = 14f;
                agent.angularSpeed = 720f;
                SphereCollider body = chicken.GetComponent<SphereCollider>();
                body.isTrigger = true;
                body.radius = 0.8f;
                body.center = new Vector3(0f, 0.5f, 0f);
                chicken.GetComponent<Poule>().agent = agent;
                Obj("Fuse", chicken.transform, new Vector3(0f, 1f, 0f), typeof(ParticleSystem));
                return Prefab(chicken);
            }

            static GameObject CharacterPrefab(List<DelegateTest> bonus)
            {
                GameObject go = Obj("Character", null, typeof(Character), typeof(NavMeshAgent), typeof(Rigidbody), typeof(CapsuleCollider));
                Character c = go.GetComponent<Character>();
                c.agent = go.GetComponent<NavMeshAgent>();
                c.agent.speed = 23f;
                c.agent.angularSpeed = 720f;
                go.GetComponent<Rigidbody>().isKinematic = true;
                CapsuleCollider body = go.GetComponent<CapsuleCollider>();
                body.radius = 1f;
                body.height = 2f;
                body.center = new Vector3(0f, 1f, 0f);
                SphereCollider dash = Obj("DashCollider", go.transform, typeof(SphereCollider)).GetComponent<SphereCollider>();
                dash.isTrigger = true;
                dash.radius = 1.5f;
                dash.center = new Vector3(0f, 1f, 1f);
                dash.enabled = false;
                Set(c, "dashCollider", dash);
                SphereCollider wall = Obj("WallDetection", go.transform, new Vector3(0f, 1f, 1.5f), typeof(SphereCollider), typeof(WallDetection)).GetComponent<SphereCollider>();
                wall.isTrigger = true;
                wall.radius = 0.8f;
                c.visuelRoot = Obj("VisuelRoot", go.transform).transform;
                Set(c, "dropChickenPos", Obj("DropChickenPos", go.transform, new Vector3(0f, 0f, 2f)).transform);
                Set(c, "visualColor", Obj("ColorRing", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>());
                Obj("Shield", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;
                Transform gauge = Obj("ChargeGauge", go.transform, new Vector3(0f, 0.1f, 0f), typeof(Canvas)).transform;
                c.launchVFX = Obj("LaunchVFX", gauge, typeof(RectTransform), typeof(Image));
                c.launchVFX.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 1f);
                c.launchVFX.SetActive(false);
                c.arrowBase = Obj("ArrowBase", c.launchVFX.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
                c.arrowEnd = Obj("ArrowEnd", c.launchVFX.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
                c.arrowBase.sprite = Art("ArrowBase");
                c.arrowEnd.sprite = Art("ArrowEnd");
                c.yellowColor = new Color(1f, 0.85f, 0.1f);
                c.SlapVFX = Prefab(Obj("SlapVFX", null, typeof(ParticleSystem)));
                c.allBonus = new List<DelegateTest>(bonus);
                c.speed = 23f;
                c.speedWithChicken = 18f;
                c.slowSpeed = 10f;
                c.dashForce = 30f;
                c.dashForceWithBonus = 50f;
                return Prefab(go);
            }

            static GameObject PlayerPrefab<T>(string name, List<DelegateTest> bonus) where T : GenericPlayer
            {
                GameObject go = Obj(name, null, typeof(T));
                T player = go.GetComponent<T>();
                player.maxLaunchForce = 3;
                player.forceTimers = new List<float> { 0.4f, 0.8f, 1.2f };
                Human human = player as Human;
                if (human != null)
                {
                    human.allBonus = new List<DelegateTest>(bonus);
                    PlayerInput pi = go.AddComponent<PlayerInput>();
                    pi.actions = new InputActionAsset();
                    InputAction move = pi.actions.AddAction("Movement", InputActionType.Value);
                    move.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
                    move.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
                    move.AddBinding("<Gamepad>/leftStick");
                    pi.AddHandler("Movement", human.OnMovement);
                    InputButton(pi, "Action", "space", "buttonSouth", human.OnAction);
                    InputButton(pi, "Passe", "e", "buttonEast", human.OnPasse);
                    InputButton(pi, "Switch", "q", "buttonNorth", human.OnSwitch);
                    InputButton(pi, "Tacle", "f", "buttonWest", human.OnTacle);
                    InputButton(pi, "Bonus", "r", "rightTrigger", human.ApplyBonus);
                    InputButton(pi, "Pause", "escape", "start", human.Paused);
                }
                return Prefab(go);
            }

            static void InputButton(PlayerInput pi, string action, string key, string pad, UnityAction<InputAction.CallbackContext> handler)
            {
                pi.actions.AddAction(action, InputActionType.Button, "<Keyboard>/" + key).AddBinding("<Gamepad>/" + pad);
                pi.AddHandler(action, handler);
            }

            // ---- The HUD: score and timer, bonus icons, start text, pause menu, quit prompt, options, end screen.

            static Image Img(string name, Transform parent, string sprite = null)
            {
                Image image = Ui(name, parent, typeof(Image)).GetComponent<Image>();
                image.sprite = sprite == null ? null : Art(sprite);
                return image;
            }

            static Button Btn(string name, Transform parent, string tag, float width, params UnityAction[] clicks)
            {
                GameObject go = Ui(name, parent, typeof(Image), typeof(Button));
                go.tag = tag;
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 80f);
                go.GetComponent<Image>().sprite = Art("Button" + name);
                Text("Label", go.transform, name);
                foreach (UnityAction click in clicks)
                {
                    go.GetComponent<Button>().onClick.AddListener(click);
                }
                return go.GetComponent<Button>();
            }

            static List<Image> Imgs(string prefix, Transform parent, int count)
            {
                return Enumerable.Range(0, count).Select(i => Img(prefix + i, parent, prefix)).ToList();
            }

            static List<GameObject> Spots(string prefix, Transform parent)
            {
                return Enumerable.Range(0, 3).Select(i => Ui(prefix + i, parent)).ToList();
            }

            static GameObject LinePrefab(string name)
            {
                LineSettingEnd line = Ui(name, null, typeof(Image), typeof(LineSettingEnd)).GetComponent<LineSettingEnd>();
                line.nameP = Text("Name", line.transform, "");
                line.score = Text("Score", line.transform, "0");
                line.goal = Text("Goal", line.transform, "0");
                line.steal = Text("Steal", line.transform, "0");
                line.explosed = Text("Explosed", line.transform, "0");
                LineSetting row = line.gameObject.AddComponent<LineSetting>();
                row.nameP = line.nameP;
                row.score = line.score;
                row.background = line.GetComponent<Image>();
                return Prefab(line.gameObject);
            }

            static void BuildHud(EventSystem eventSystem)
            {
                Transform hud = Ui("Hud", null, typeof(Canvas), typeof(SelectedButtonUIinGame)).transform;
                UiManager ui = hud.gameObject.AddComponent<UiManager>();
                Set(ui, "eventSystem", eventSystem);
                List<Sprite> digits = Enumerable.Range(0, 10).Select(i => Art("Digit" + i)).ToList();
                digits.Add(Art("DigitSeparator"));
                Set(ui, "numbers", digits);
                Set(ui, "numberPrefab", Prefab(Ui("Number", null, typeof(Image))));

                Transform scoreTimer = Ui("ScoreTimer", hud).transform;
                Set(ui, "scoreTimer", scoreTimer.gameObject);
                Set(ui, "groupScoreBlue", Ui("ScoreBlue", scoreTimer).transform);
                Set(ui, "groupTimer", Ui("Timer", scoreTimer).transform);
                Set(ui, "groupScoreRed", Ui("ScoreRed", scoreTimer).transform);
                Set(ui, "bonusImage", Img("Bonus", scoreTimer).gameObject);
                Set(ui, "overtime", Text("Overtime", scoreTimer, "OVERTIME"));
                Set(ui, "playerBlue", Imgs("BlueIcon", scoreTimer, 3));
                Set(ui, "playerRed", Imgs("RedIcon", scoreTimer, 3));
                Set(ui, "sprite", VisualNames.Select(n => Art("Icon" + n)).ToList());

                Transform bonusUi = Ui("BonusUi", hud).transform;
                Set(ui, "bonusUi", bonusUi.gameObject);
                ui.blueBonus = Imgs("BlueBonus", bonusUi, 3);
                ui.blueBand = Imgs("BlueBand", bonusUi, 3);
                ui.redBonus = Imgs("RedBonus", bonusUi, 3);
                ui.redBand = Imgs("RedBand", bonusUi, 3);
                foreach (Image slot in ui.blueBonus.Concat(ui.blueBand).Concat(ui.redBonus).Concat(ui.redBand))
                {
                    slot.color = new Color(1f, 1f, 1f, 0f);
                }
                ui.matBand = new List<Material> { Mat("BandAI"), Mat("BandPlayer1"), Mat("BandPlayer2"), Mat("BandPlayer3") };

                // The countdown: its Entry clip ends with the Go event that starts the first round.
                GameObject startText = Ui("StartText", hud, typeof(TextMeshProUGUI), typeof(Animator), typeof(StartTextScript));
                startText.GetComponent<TMP_Text>().text = "3 2 1 GO!";
                startText.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("Entry", 3f, new AnimationEvent(3f, "Go")));
                startText.SetActive(false);
                Set(ui, "startText", startText);

                Image fondu = Img("Fondu", hud, "Fondu");
                fondu.color = new Color(0f, 0f, 0f, 0.6f);
                Set(ui, "fondu", fondu);

                // Pause menu with the scoreboard, and the quit prompt.
                Transform paused = Ui("Pause", hud).transform;
                Set(ui, "paused", paused.gameObject);
                Button resume = Btn("Resume", paused, "Button_Play_Audio_Control_Resume", 300f, ui.ActiveResume);
                Btn("PauseOptions", paused, "Button_General_Settings", 300f, ui.Options, ui.SelectedInOption);
                Btn("PauseQuit", paused, "Button_Quit", 300f, ui.ActiveConfirmQuitPaused);
                Set(ui, "groupBlue", Ui("PauseScoreBlue", paused).gameObject);
                Set(ui, "groupRed", Ui("PauseScoreRed", paused).gameObject);
                Set(ui, "pauseLineSprites", new List<Sprite> { Art("PauseLineBlue"), Art("PauseLineRed") });
                Transform confirm = Ui("QuitPrompt", hud).transform;
                Set(ui, "confirm", confirm.gameObject);
                Text("Question", confirm, "Quit the match?");
                Btn("Yes", confirm, "Button_Yes", 160f, ui.ConfirmPausedYes);
                Button no = Btn("No", confirm, "Button_No", 160f, ui.ConfirmPausedNo);

                Button back = BuildOptions(hud, ui);

                // End screen: winner banner, final score, podiums, then the score table.
                GameObject endUi = Ui("EndUI", hud);
                Set(ui, "endUI", endUi);
                Set(ui, "victoire", new[] { Text("Victory", endUi.transform, ""), Text("VictoryShadow", endUi.transform, ""), Text("VictoryOutline", endUi.transform, "") });
                Set(ui, "groupScoreEnd", Ui("ScoreEnd", endUi.transform).transform);
                Set(ui, "spawnVictory", Spots("SpawnVictory", endUi.transform));
                Set(ui, "spawnLose", Spots("SpawnLose", endUi.transform));
                GameObject ufo = Ui("UFO", endUi.transform, typeof(Animator));
                ufo.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("Play", 4f));
                ufo.SetActive(false);
                ui.endAnimUFO = ufo.GetComponent<Animator>();
                endUi.SetActive(false);
                Transform endGame = Ui("EndGame", hud).transform;
                Set(ui, "endGame", endGame.gameObject);
                Btn("Replay", endGame, "Button_1v1_2v2_3v3_Credit_Reset_Return", 300f, ui.ActiveReset);
                Button endQuit = Btn("EndQuit", endGame, "Button_Quit", 300f, ui.ActiveConfirmQuitEnd);
                Transform endScore = Ui("EndScore", hud).transform;
                Set(ui, "endScore", endScore.gameObject);
                Text("Header", endScore, "Player  Score  Goals  Steals  Explosed");
                Set(ui, "endGroupBlue", Ui("EndScoreBlue", endScore));
                Set(ui, "endGroupRed", Ui("EndScoreRed", endScore));
                Set(ui, "endLineBlue", LinePrefab("EndLineBlue"));
                Set(ui, "endLineRed", LinePrefab("EndLineRed"));

                // Buttons by index: 0 pause menu, 1 options, 2 the prompt's No, 3 the end screen's Quit.
                Set(ui, "button", new List<Button> { resume, back, no, endQuit });
                GameObject frame = Img("Frame", hud, "Frame").gameObject;
                Set(ui, "frame", frame);
                SelectedButtonUIinGame selected = hud.GetComponent<SelectedButtonUIinGame>();
                Set(selected, "frame", frame);
                Set(selected, "eventSystem", eventSystem);
                Set(selected, "frameImages", new[] { "Resume", "Return", "Settings", "Quit", "Yes", "No" }.Select(n => Art("Frame" + n)).ToArray());
            }

            /// <summary>The options panel of the pause menu; returns its Return button.</summary>
            static Button BuildOptions(Transform hud, UiManager ui)
            {
                GameObject options = Ui("Options", hud, typeof(OptionsSettings));
                OptionsSettings settings = options.GetComponent<OptionsSettings>();
                Set(ui, "options", options);
                Transform tabs = Ui("Tabs", options.transform).transform;
                Btn("RebindTab", tabs, "Button_General_Settings", 200f, settings.RebindIsActive);
                Btn("SoundTab", tabs, "Button_General_Settings", 200f, settings.SoundIsActive);
                Btn("GeneralTab", tabs, "Button_General_Settings", 200f, settings.GeneralIsActive);
                GameObject rebind = Ui("RebindPanel", options.transform);
                GameObject sound = Ui("SoundPanel", options.transform);
                GameObject general = Ui("GeneralPanel", options.transform);
                sound.SetActive(false);
                general.SetActive(false);
                Set(settings, "empty", new[] { rebind, sound, general });
                Slider[] sliders = new[] { "MainSlider", "MusicSlider", "FxSlider" }.Select(n => Ui(n, sound.transform, typeof(Slider)).GetComponent<Slider>()).ToArray();
                foreach (Slider slider in sliders)
                {
                    slider.maxValue = 10f;
                    slider.value = 5f;
                }
                Set(settings, "sliderValue", sliders);
                Set(settings, "MainValue", Ui("MainValue", sound.transform));
                Set(settings, "Music", Ui("MusicValue", sound.transform));
                Set(settings, "FxValue", Ui("FxValue", sound.transform));
                Set(settings, "_gamepad", Img("GamepadControls", rebind.transform, "ControlsGamepad").gameObject);
                GameObject keyboard = Img("KeyboardControls", rebind.transform, "ControlsKeyboard").gameObject;
                keyboard.SetActive(false);
                Set(settings, "_keybourdAndMouse", keyboard);
                Set(settings, "buttonSwitchGamePadAndMouse", Btn("SwitchControls", rebind.transform, "Button_General_Settings", 200f, settings.SwitchGamePad_Mouse));
                Set(settings, "spriteGamepadButton", Art("SwitchGamepad"));
                Set(settings, "spriteKeyboardAndMouseButton", Art("SwitchKeyboard"));
                return Btn("Return", options.transform, "Button_1v1_2v2_3v3_Credit_Reset_Return", 300f, ui.Return, ui.SelectedOption);
            }
        }
    }
}
