/*
 * Builds the lobby scene: the shared objects with a one-versus-one starting format, a tagged main
 * camera, a PlayerInputManager and a canvas. The PlayerInputManager is given a player prefab that
 * builds its input actions in code, and its Team, Charactere and Start actions call the matching
 * InputLobby handlers. On the canvas there are captions, one side per team built by LobbyTeam, and
 * the help and exit buttons. Every picture goes through LobbyImage, while LobbyFrame and
 * LobbyArrow add inactive highlight frames and arrow values.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// In LobbyTeam the index is cast to SkinType, so this order fixes each stain's skin; the
        /// names also form the stain objects' names and their sprite names.
        /// </summary>
        static readonly string[] _lobbySkins = { "Default", "Kawai", "Space", "Golden" };

        /// <summary>
        /// The lobby: devices join through the PlayerInputManager, each lobby player picks its team and its
        /// team's character with its keys, the paint stains pick each team's skin, Start loads the Stade.
        /// </summary>
        static void BuildLobby()
        {
            AddCommon(MatchFormat.OneVOne);

            GameObject cam = Obj("Main Camera", null, new Vector3(0f, 5f, -10f), typeof(Camera));
            cam.tag = "MainCamera";

            // Added with AddComponent instead of Obj's type list; maxPlayerCount caps joining at
            // six players.
            PlayerInputManager manager = Obj("PlayerInputManager", null).AddComponent<PlayerInputManager>();
            manager.playerPrefab = LobbyPlayerPrefab();
            manager.maxPlayerCount = 6;

            Transform canvas = Obj("LobbyCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;
            Text("Title", canvas, "Lobby", new Vector3(0f, 480f, 0f));
            Text("JoinText", canvas, "Press a button to join", new Vector3(0f, 400f, 0f));
            Text("ControlsText", canvas, "Left / Right: team   Up / Down: character", new Vector3(0f, -400f, 0f));
            Text("StartText", canvas, "Press Start to play", new Vector3(0f, -460f, 0f));

            // Blue is placed on the left at x -500 and Red on the right at x 500; each side's
            // object names start with the team name, for example BlueSkins.
            LobbyTeam(canvas, TeamColor.Blue, -500f);
            LobbyTeam(canvas, TeamColor.Red, 500f);

            // The help panel is a child of the help button and starts inactive; HelpButton
            // receives it as its frame.
            GameObject help = LobbyImage("HelpButton", canvas, new Vector3(860f, 460f, 0f), "HelpButton");
            GameObject helpPanel = LobbyFrame("HelpPanel", help.transform);
            Text("HelpText", helpPanel.transform, "Join with any button, choose a team and a character, click a paint stain for a skin");
            Set(help.AddComponent<HelpButton>(), "frame", helpPanel);

            GameObject exit = LobbyImage("ExitButton", canvas, new Vector3(-860f, 460f, 0f), "ExitButton");
            // Only the exit button gets a Button component; each of the two buttons receives its
            // frame through Set after the frame exists.
            exit.AddComponent<Button>();
            Text("ExitText", exit.transform, "Exit");
            Set(exit.AddComponent<ExitPromptButton>(), "frame", LobbyFrame("ExitFrame", exit.transform));
        }

        /// <summary>The player prefab the PlayerInputManager clones for each device that joins.</summary>
        static GameObject LobbyPlayerPrefab()
        {
            // Built as a plain GameObject rather than through Obj; its actions are created in code
            // so that Team, Charactere and Start exist before the handlers are attached at the
            // end.
            GameObject player = new GameObject("LobbyPlayer");
            PlayerInput pi = player.AddComponent<PlayerInput>();
            InputLobby lobby = player.AddComponent<InputLobby>();
            pi.actions = new InputActionAsset();
            // Team gets three left/right composites (arrow keys, A/D, d-pad) plus the raw left
            // stick x, so left reads negative and right positive.
            InputAction team = pi.actions.AddAction("Team", InputActionType.Button);
            LobbyAxis(team, "<Keyboard>/leftArrow", "<Keyboard>/rightArrow");
            LobbyAxis(team, "<Keyboard>/a", "<Keyboard>/d");
            LobbyAxis(team, "<Gamepad>/dpad/left", "<Gamepad>/dpad/right");
            team.AddBinding("<Gamepad>/leftStick/x");
            // Down is the negative side and up the positive one, on the arrow keys, S/W and the
            // d-pad; this action has no stick binding.
            InputAction character = pi.actions.AddAction("Charactere", InputActionType.Button);
            LobbyAxis(character, "<Keyboard>/downArrow", "<Keyboard>/upArrow");
            LobbyAxis(character, "<Keyboard>/s", "<Keyboard>/w");
            LobbyAxis(character, "<Gamepad>/dpad/down", "<Gamepad>/dpad/up");
            // Start is bound to Enter and to the gamepad's Start button.
            pi.actions.AddAction("Start", InputActionType.Button, "<Keyboard>/enter").AddBinding("<Gamepad>/start");
            pi.AddHandler("Team", lobby.OnTeam);
            pi.AddHandler("Charactere", lobby.OnCharactere);
            pi.AddHandler("Start", lobby.OnStart);
            return Prefab(player);
        }

        static void LobbyAxis(InputAction action, string negative, string positive)
        {
            // The first argument is the Negative part, so callers pass left or down first.
            action.AddCompositeBinding("1DAxis").With("Negative", negative).With("Positive", positive);
        }

        /// <summary>
        /// One team's side: its caption, character arrows, and its skin stains under one parent with the
        /// shared hover and select markers.
        /// </summary>
        static void LobbyTeam(Transform canvas, TeamColor color, float x)
        {
            string team = color.ToString();
            // Named from the enum, so Blue gives the panel BlueTeam and the caption "Blue team".
            Transform panel = Obj(team + "Team", canvas, new Vector3(x, 0f, 0f), typeof(RectTransform)).transform;
            Text(team + "TeamText", panel, team + " team", new Vector3(0f, 300f, 0f));
            // The left arrow carries -1 and the right +1; LobbyArrow picks the sprite from that
            // sign.
            LobbyArrow(team + "ArrowLeft", panel, -250f, -1);
            LobbyArrow(team + "ArrowRight", panel, 250f, 1);

            Transform skins = Obj(team + "Skins", panel, new Vector3(0f, -250f, 0f), typeof(RectTransform)).transform;
            for (int i = 0; i < _lobbySkins.Length; i++)
            {
                // Stains are 120 apart starting at -180, so the four sit at x -180, -60, 60 and
                // 180; for the blue Kawai stain the object is BlueKawai and the sprite
                // PaintStainBlueKawai.
                GameObject stain = LobbyImage(team + _lobbySkins[i], skins, new Vector3(-180f + 120f * i, 0f, 0f),
                    "PaintStain" + team + _lobbySkins[i]);
                // Each stain's SkinType is its index in _lobbySkins and its team is this side's
                // colour.
                SkinPaintStain sps = stain.AddComponent<SkinPaintStain>();
                Set(sps, "skinType", (SkinType)i);
                Set(sps, "teamColor", color);
            }
            // Each side has one hover marker and one select marker, shared by its four stains,
            // both placed at the row's centre and inactive at first.
            LobbyImage(team + "SkinHover", skins, Vector3.zero, "PaintStainHover", typeof(HoverObject)).SetActive(false);
            LobbyImage(team + "SkinSelect", skins, Vector3.zero, "PaintStainSelect", typeof(SelectObject)).SetActive(false);
        }

        static void LobbyArrow(string name, Transform parent, float x, int value)
        {
            // Any negative value gets the left sprite; zero or a positive value gets the right
            // one.
            GameObject arrow = LobbyImage(name, parent, new Vector3(x, 0f, 0f), value < 0 ? "ArrowLeft" : "ArrowRight");
            HorizontalArrow ha = arrow.AddComponent<HorizontalArrow>();
            Set(ha, "frame", LobbyFrame(name + "Frame", arrow.transform));
            Set(ha, "onClickValue", value);
        }

        /// <summary>An inactive highlight frame under a button.</summary>
        static GameObject LobbyFrame(string name, Transform parent)
        {
            // Every frame uses the same sprite and is deactivated before it is returned, so each
            // one starts hidden.
            GameObject frame = LobbyImage(name, parent, Vector3.zero, "Frame");
            frame.SetActive(false);
            return frame;
        }

        /// <summary>
        /// Extra component types in more are added after the Image has its sprite, in the order
        /// given.
        /// </summary>
        static GameObject LobbyImage(string name, Transform parent, Vector3 position, string art, params Type[] more)
        {
            GameObject go = Obj(name, parent, position, typeof(RectTransform), typeof(Image));
            go.GetComponent<Image>().sprite = Art(art);
            foreach (Type t in more)
            {
                go.AddComponent(t);
            }
            return go;
        }
    }
}
