/*
 * Writes one snapshot of the running scene to the engine log, built only from objects that are
 * active in the hierarchy. Write walks those objects once for per-component lines chosen by
 * Describe. It then reads the same list again for rows of images and, through WriteScenery, for
 * visible objects that no other line covers, with Clip adding the animator clips of a single
 * object. Then come the scene-wide readings: the live Cinemachine camera, the SoundHost Rtpc
 * values, and the GameManager and MatchManager state when their instances exist. Every float goes
 * through Number, so the log reads the same under any culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Example
{
    /// <summary>
    /// The dump command: writes to the log what a person would see now.
    /// </summary>
    public static class Dump
    {
        /// <summary>
        /// Nothing is kept between calls: each call rereads Engine.Objects, so two dumps around a
        /// wait show what changed. Component lines follow Engine.Objects order and component order
        /// on each object, and the later sections always come in the same fixed order.
        /// </summary>
        public static void Write()
        {
            Engine.Write("dump: scene " + Engine.ActiveScene);
            // Materialised into a list because three passes read it; inactive objects, and objects
            // under an inactive parent, are left out of every section.
            List<GameObject> shown = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
            foreach (GameObject go in shown)
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    // Describe returns null for components it has no line for, which keeps
                    // transforms, renderers, colliders and the like out of the log.
                    string line = Describe(c);
                    if (line != null)
                    {
                        Engine.Write("  " + line);
                    }
                }
            }
            // Rows of images, such as score and timer digits, read as one line each.
            foreach (IGrouping<Transform, Image> row in shown.Select(o => o.GetComponent<Image>())
                .Where(i => i != null && i.enabled && i.sprite != null && i.color.a > 0f).GroupBy(i => i.transform.parent))
            {
                // Images at the scene root have no parent, so their group key is null and the line
                // reads with an empty owner. Example: enabled images under a parent named Timer
                // with sprites One and Two, in that object order, print as "images Timer: One
                // Two". Only the first Image on each object is read, and a fully transparent one
                // is dropped.
                string owner = row.Key == null ? "" : row.Key.name;
                Engine.Write("  images " + owner + ": " + string.Join(" ", row.Select(i => i.sprite.name)));
            }
            // UI images are Graphic components, not Renderers, so the renderer filter in
            // WriteScenery does not list them a second time.
            WriteScenery(shown);
            // When no live virtual camera is found, the camera line is skipped.
            CinemachineVirtualCamera live = CinemachineBrain.FindLiveCamera();
            if (live != null)
            {
                Engine.Write("  camera " + live.name + " at " + live.transform.position);
            }
            if (SoundHost.Rtpc.Count > 0)
            {
                // Keys are sorted so the line is stable whatever order the collection yields;
                // entries b=0.5 and a=2 print as "rtpc a=2, b=0.5".
                Engine.Write("  rtpc " + string.Join(", ", SoundHost.Rtpc.OrderBy(kv => kv.Key).Select(kv => kv.Key + "=" + Number(kv.Value))));
            }
            GameManager gm = GameManager.instance;
            if (gm != null)
            {
                // A player without a gamepad is reported as keyboard and one with a gamepad by the
                // gamepad's name, so player 0 of the blue team on the keyboard reads
                // "0:Blue:keyboard".
                Engine.Write("  game: " + gm.matchFormat + ", blue " + gm.blueCharacterType + "/" + gm.blueSkinType + ", red " + gm.redCharacterType + "/" + gm.redSkinType
                    + ", players " + string.Join(" ", gm.matchPlayers.Select(p => p.playerIndex + ":" + p.teamColor + (p.playerGamepad == null ? ":keyboard" : ":" + p.playerGamepad.name))));
            }
            MatchManager match = MatchManager.instance;
            // Checked on blueTeam as well as the instance, so a MatchManager whose teams are not
            // set up yet writes no match line.
            if (match != null && match.blueTeam != null)
            {
                // isOvertime only adds a word; currentTime and Time.timeScale go through Number,
                // so a paused game shows "timeScale 0".
                Engine.Write("  match: " + match.matchState + ", time " + Number(match.currentTime) + (match.isOvertime ? " overtime" : "")
                    + ", blue " + match.blueTeam.points + ", red " + match.redTeam.points + ", timeScale " + Number(Time.timeScale));
            }
        }

        /// <summary>
        /// Objects seen in the world that no other line describes: shown with an enabled renderer, not a character
        /// or the chicken nor a part of one. Repeated names under one parent read as one line with a count.
        /// </summary>
        static void WriteScenery(List<GameObject> shown)
        {
            // The parts of an animated model (its body, its effects) read as the model, the object with the Animator.
            foreach (IGrouping<(Transform, string), GameObject> same in shown
                .Where(o => o.GetComponents<Renderer>().Any(r => r.enabled) && o.GetComponentInParent<Character>() == null && o.GetComponentInParent<Poule>() == null)
                .Select(o => o.GetComponentInParent<Animator>()?.gameObject ?? o).Distinct()
                .GroupBy(o => (o.transform.parent, o.name)))
            {
                // Each group holds objects with the same parent and name after the Animator
                // mapping and Distinct, so a model whose body and effect both render counts once.
                // Example: six visible objects named Stone under one parent give count 6 and a
                // line without positions.
                GameObject go = same.First();
                int count = same.Count();
                string under = go.transform.parent == null ? "" : " under " + go.transform.parent.name;
                // Only a single object gets the Clip suffix; grouped lines never show clips.
                if (count == 1)
                {
                    Engine.Write("  object " + go.name + under + " at " + go.transform.position + Clip(go));
                }
                else
                {
                    // A few read with their positions, many (posts, wall pieces) with their count only.
                    Engine.Write("  objects " + go.name + " x" + count + under + (count <= 4 ? " at " + string.Join(", ", same.Select(o => o.transform.position)) : ""));
                }
            }
        }

        /// <summary>The clips the object's Animator plays now, when it plays any.</summary>
        static string Clip(GameObject go)
        {
            Animator animator = go.GetComponent<Animator>();
            // Returns an empty string rather than null so the caller can append it
            // unconditionally; an animator that is disabled, inactive or without a controller adds
            // nothing.
            if (animator == null || !animator.isActiveAndEnabled || animator.runtimeAnimatorController == null)
            {
                return "";
            }
            // Each clip is tested by name against the current state of the clip's own layer, so
            // clips on different layers can both match, and a clip counts as playing only when a
            // state on its layer carries its exact name.
            List<string> playing = animator.runtimeAnimatorController.animationClips
                .Where(c => animator.GetCurrentAnimatorStateInfo(c.layer).IsName(c.name)).Select(c => c.name).ToList();
            // Matches Fly and Celebrate give ", clip Fly/Celebrate"; no match gives an empty
            // string.
            return playing.Count == 0 ? "" : ", clip " + string.Join("/", playing);
        }

        /// <summary>
        /// Cases are tried top to bottom, so the when-guards matter: an empty or disabled TMP_Text,
        /// or a Character without myPlayer, matches no later case and yields null.
        /// </summary>
        static string Describe(Component c)
        {
            switch (c)
            {
                case TMP_Text t when t.enabled && !string.IsNullOrEmpty(t.text):
                    return "text " + t.name + ": " + t.text;
                case Slider s:
                    return "slider " + s.name + ": " + Number(s.value);
                case Toggle t:
                    return "toggle " + t.name + ": " + (t.isOn ? "on" : "off");
                case TMP_Dropdown d:
                    return "dropdown " + d.name + ": " + d.value;
                case Button b:
                    return "button " + b.name;
                // Flags are appended in a fixed order: holding the chicken, stunned, shielded,
                // then the class name of the equipped bonus.
                case Character ch when ch.myPlayer != null:
                    return "character " + ch.myPlayer.playerName + " (" + ch.myTeam.team + ") at " + ch.transform.position
                        + (ch.chickenHolded != null ? " holding the chicken" : "") + (ch.isHit ? " stunned" : "") + (ch.isShield ? " shielded" : "")
                        + (ch.myPlayer.currentBonusEquip != null ? " bonus " + ch.myPlayer.currentBonusEquip.GetType().Name : "");
                // The fuse is currentTimer run through Number; the holder is named through
                // capturedByChara.myPlayer.
                case Poule p:
                    return "chicken at " + p.transform.position + ", fuse " + Number(p.currentTimer)
                        + (p.capturedByChara != null ? ", held by " + p.capturedByChara.myPlayer.playerName : "");
                default:
                    return null;
            }
        }

        static string Number(float f)
        {
            // Up to two decimals, trailing zeros dropped, always with a dot: 1.5 gives "1.5", 2
            // gives "2", 0.126 gives "0.13".
            return f.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
