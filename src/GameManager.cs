using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent single instance kept across scene loads: it carries the match set-up chosen in the
/// menu and the lobby into the Stade scene, and runs SceneLoader's coroutines. A duplicate found in
/// a later scene destroys itself.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [Header("Match")]
    public MatchFormat matchFormat = MatchFormat.OneVOne;
    /// <summary>
    /// One entry per joined player; entries are structs, so a change replaces the list entry.
    /// </summary>
    public List<MatchPlayerStruct> matchPlayers = new List<MatchPlayerStruct>();

    /// <summary>
    /// Character visual prefabs indexed by (int)CharacterType: Ghost, Robot, Alien.
    /// </summary>
    [Header("Characters")]
    public GameObject[] characterVisuals;
    public CharacterType blueCharacterType = CharacterType.Ghost;
    public CharacterType redCharacterType = CharacterType.Robot;
    public SkinType blueSkinType = SkinType.Default;
    public SkinType redSkinType = SkinType.Default;

    /// <summary>
    /// Player colours indexed by the PlayerInput playerIndex.
    /// </summary>
    [Header("Players")]
    public Color[] playerColors;

    /// <summary>
    /// Set by the FadeScreen of the current scene when it is enabled.
    /// </summary>
    [Header("Screen")]
    public FadeScreen fadeScreen;

    private void Awake()
    {
        // The first instance is kept; the one each later scene holds destroys its own object.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
