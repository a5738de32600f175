/*
 * Builds the objects every scene shares and the character visuals the GameManager holds. AddCommon
 * creates the GameManager and sets its starting format, team characters, player colours and one
 * visual per VisualNames entry. It then adds the AudioManager, the EventSystem, the fade canvas
 * and a post-process Volume with five effect overrides. CharacterVisual assembles one visual:
 * animator clips with timed events, charge and dash effects, UiPlayer icons and materials, and the
 * hand anchors, and returns the root through Prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static readonly string[] VisualNames = { "Ghost", "Robot", "Alien" };

        /// <summary>
        /// What every scene holds: the GameManager (with the character visuals, and the format a match has
        /// when the scene is started directly), the AudioManager, the EventSystem, the fade screen and the
        /// post-process volume read by LoadSettings.
        /// </summary>
        public static EventSystem AddCommon(MatchFormat format = MatchFormat.TwoVTwo)
        {
            GameManager gameManager = Obj("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();
            // This is only the starting format: the lobby passes OneVOne, while the menu and the
            // loading screen keep the default TwoVTwo.
            gameManager.matchFormat = format;
            gameManager.blueCharacterType = CharacterType.Ghost;
            gameManager.redCharacterType = CharacterType.Alien;
            // Four colours; by their channel values they read red, blue, green and yellow, in that
            // order.
            gameManager.playerColors = new[] { new Color(1f, 0.3f, 0.3f), new Color(0.3f, 0.5f, 1f), new Color(0.3f, 1f, 0.4f), new Color(1f, 0.9f, 0.2f) };
            gameManager.characterVisuals = new GameObject[VisualNames.Length];
            for (int i = 0; i < VisualNames.Length; i++)
            {
                // The loop index is cast to Charactere, so Ghost, Robot and Alien carry values 0,
                // 1 and 2: the order of VisualNames decides which enum value each visual gets and
                // how many there are.
                gameManager.characterVisuals[i] = CharacterVisual(VisualNames[i], (Charactere)i);
            }

            Obj("AudioManager", null, typeof(AudioManager));
            EventSystem eventSystem = Obj("EventSystem", null, typeof(EventSystem)).GetComponent<EventSystem>();

            GameObject fadeCanvas = Obj("FadeCanvas", null, typeof(Canvas));
            Obj("FadeScreen", fadeCanvas.transform, typeof(RectTransform), typeof(Image), typeof(FadeScreen));

            Volume volume = Obj("PostProcess", null, typeof(Volume), typeof(LoadSettings)).GetComponent<Volume>();
            // The profile is assigned before the overrides are added, so all five Add calls land
            // on this Volume's own profile.
            volume.profile = new VolumeProfile();
            volume.profile.Add<Bloom>();
            volume.profile.Add<DepthOfField>();
            volume.profile.Add<FilmGrain>();
            volume.profile.Add<ColorAdjustments>();
            volume.profile.Add<MotionBlur>();
            // LoadSettings is handed the same Volume it sits on, under the name postProcess; the
            // menu's GeneralSettings later receives this same Volume too.
            Set(volume.GetComponent<LoadSettings>(), "postProcess", volume);
            // Returned so that BuildMenu can hand the EventSystem to Menu, Lobby, InputUi and
            // SelectedButton; the lobby and loading builders ignore it.
            return eventSystem;
        }

        /// <summary>
        /// A character's look: animator with the clips whose events PlayersFx forwards, skins, markers,
        /// and the hands AnimationControler gives Character.
        /// </summary>
        static GameObject CharacterVisual(string name, Charactere charactere)
        {
            GameObject root = Obj(name, null, typeof(Animator), typeof(PlayersFx), typeof(UiPlayer), typeof(AnimationControler));
            // Kept in a local because the same clip object goes into the controller and, at the
            // end, to AnimationControler as chargeAnim; like Throw it is on layer 2.
            AnimationClip charge = new AnimationClip("Charge", 1.2f) { layer = 2 };
            // Event times fall inside their clips: Attaque (0.5 s) fires Attack at 0.15 and
            // EndAttack at 0.45, and Dash (0.6 s) fires StartDash at 0, EndDash at 0.35 and
            // EndAnimDash at its very end.
            root.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(
                new AnimationClip("Attaque", 0.5f, new AnimationEvent(0.15f, "Attack"), new AnimationEvent(0.45f, "EndAttack")),
                new AnimationClip("Dash", 0.6f, new AnimationEvent(0f, "StartDash"), new AnimationEvent(0.35f, "EndDash"), new AnimationEvent(0.6f, "EndAnimDash")),
                new AnimationClip("Throw", 0.3f, new AnimationEvent(0.15f, "ShootChicken")) { layer = 2 },
                new AnimationClip("StunT", 0.5f), charge, new AnimationClip("Celebrate", 1f), new AnimationClip("Lose", 1f));

            // The charge effect is a child of the visual, with its own material, while DashVFX
            // below is a separate root object given to PlayersFx through Prefab.
            GameObject chargeVfx = Obj("ChargeVFX", root.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
            chargeVfx.GetComponent<ParticleSystemRenderer>().material = Mat("Charge");
            PlayersFx fx = root.GetComponent<PlayersFx>();
            fx.ChargeVFX = chargeVfx;
            fx.DashVFX = Prefab(Obj("DashVFX", null, typeof(ParticleSystem)));
            // Three charge colours: yellow, then orange, then red.
            fx.chargeColors = new List<Color> { Color.yellow, new Color(1f, 0.5f, 0f), Color.red };

            UiPlayer ui = root.GetComponent<UiPlayer>();
            Set(ui, "iconPlayer", new Sprite("Icon" + name, new Texture2D(64, 64)));
            Set(ui, "iconPlayerOut", new Sprite("IconOut" + name, new Texture2D(64, 64)));
            Set(ui, "iconPos", Obj("IconPos", root.transform, new Vector3(0f, 3f, 0f)).transform);
            ui.visuelStun = Obj("Stun", root.transform);
            ui.faceRobot = Obj("Face", root.transform);
            ui.mainRenderer = new List<SkinnedMeshRenderer> { Obj("Body", root.transform, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>() };
            ui.allMainMaterials = new List<Material>();
            ui.allSecondMaterials = new List<Material>();
            foreach (string skin in Enum.GetNames(typeof(SkinType)))
            {
                // One main material per SkinType name, in enum order, named after the visual
                // followed by the skin, so a skin named Kawai would give GhostKawai;
                // allSecondMaterials stays empty.
                ui.allMainMaterials.Add(Mat(name + skin));
            }
            ui.nameVisual = name;
            ui.charactere = charactere;

            AnimationControler hands = root.GetComponent<AnimationControler>();
            hands.holdChicken = Obj("HoldChicken", root.transform, new Vector3(0f, 1.5f, 1f)).transform;
            hands.chargeHand = Obj("ChargeHand", root.transform, new Vector3(0.5f, 1.5f, 0f)).transform;
            Set(hands, "chargeAnim", charge);
            // Prefab(root) is what GameManager.characterVisuals stores for this Charactere value.
            return Prefab(root);
        }
    }
}
