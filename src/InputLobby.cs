using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Lobby side of one joined player: the Lobby scene's player prefab wires its PlayerInput events
/// to the handlers below. The player joins the blue team, or the red one when blue is full for the
/// format, then picks a team with room, its team's character other than the other team's, and any
/// player can start the match. A player for whom neither team has room plays no part.
/// </summary>
public class InputLobby : MonoBehaviour
{
    string[] charactere = new string[3];
    string[] team = new string[2];
    int indexT;
    int indexC;
    int _playerIndex;

    /// <summary>
    /// Shared by every lobby player so the match starts once; cleared when the lobby players go
    /// with their scene.
    /// </summary>
    static bool _isMatchStarting;

    void Start()

    {
        charactere[0] = "ghost";
        charactere[1] = "alien";
        charactere[2] = "robot";
        team[0] = "blue";
        team[1] = "red";

        // Joins with the first gamepad the PlayerInput holds, or none for the keyboard and mouse.
        PlayerInput playerInput = GetComponent<PlayerInput>();
        _playerIndex = playerInput.playerIndex;
        Gamepad gamepad = null;
        foreach (InputDevice device in playerInput.devices)
        {
            if (device is Gamepad)
            {
                gamepad = (Gamepad)device;
                break;
            }
        }

        // Player indexes count from 0 in each lobby: the first one to join drops the players of an
        // earlier lobby, and an index already listed is replaced, not added twice.
        if (_playerIndex == 0)
        {
            GameManager.instance.matchPlayers.Clear();
        }

        MatchPlayerStruct player = new MatchPlayerStruct();
        player.playerIndex = _playerIndex;
        indexT = HasRoom(TeamColor.Blue) ? 0 : 1;
        player.teamColor = (TeamColor)Enum.Parse(typeof(TeamColor), team[indexT], true);
        player.playerGamepad = gamepad;
        if (!HasRoom(player.teamColor))
        {
            return;
        }

        int i = FindPlayer();
        if (i >= 0)
        {
            GameManager.instance.matchPlayers[i] = player;
        }
        else
        {
            GameManager.instance.matchPlayers.Add(player);
        }

        AudioManager.Instance.SoundJoin();
    }


    void Update()
    {
        
    }

    /// <summary>
    /// Only the performed phase is read; values of 0.1 or more count as positive, everything else
    /// as negative. A team that is full for the format refuses the player.
    /// </summary>
    public void OnTeam(InputAction.CallbackContext callback)
    {
        int i = FindPlayer();
        if (!callback.performed || i < 0) return;
        float value = callback.ReadValue<float>();
        int wanted;
        if (value >= 0.1)
        {            
            wanted = Mathf.Min(indexT + 1, team.Length - 1);
        }
        else
        {
            wanted = Mathf.Max(indexT - 1, 0);
        }

        // Match players are structs: the list entry is replaced with the new team.
        MatchPlayerStruct player = GameManager.instance.matchPlayers[i];
        player.teamColor = (TeamColor)Enum.Parse(typeof(TeamColor), team[wanted], true);
        if (!HasRoom(player.teamColor)) return;
        indexT = wanted;
        GameManager.instance.matchPlayers[i] = player;

        AudioManager.Instance.SoundChangeTeam();
    }



    /// <summary>
    /// Same threshold as team input, so small stick drift below 0.1 falls into the negative branch.
    /// Steps through the characters from the one the player's team holds, wrapping and skipping the
    /// other team's, and gives the one reached to the player's team.
    /// </summary>
    public void OnCharactere (InputAction.CallbackContext callback)
    {
        if (!callback.performed || FindPlayer() < 0) return;
        float value = callback.ReadValue<float>();
        GameManager gm = GameManager.instance;
        CharacterType own = indexT == 0 ? gm.blueCharacterType : gm.redCharacterType;
        CharacterType other = indexT == 0 ? gm.redCharacterType : gm.blueCharacterType;
        indexC = Array.FindIndex(charactere, c => c.Equals(own.ToString(), StringComparison.OrdinalIgnoreCase));
        CharacterType characterType;
        do
        {
            if (value >= 0.1)
            {
                indexC = (indexC + 1) % charactere.Length;
            }
            else
            {
                indexC = (indexC - 1 + charactere.Length) % charactere.Length;
            }
            characterType = (CharacterType)Enum.Parse(typeof(CharacterType), charactere[indexC], true);
        }
        while (characterType == other);

        if (indexT == 0)
        {
            GameManager.instance.blueCharacterType = characterType;
        }
        else
        {
            GameManager.instance.redCharacterType = characterType;
        }

        AudioManager.Instance.SoundChangeSkin();
    }

    /// <summary>
    /// Starts the match once, whichever player presses first: loads Stade through the loading
    /// screen.
    /// </summary>
    public void OnStart(InputAction.CallbackContext callback)
    {
        if (!callback.performed) return;
        if (_isMatchStarting) return;
        _isMatchStarting = true;

        AudioManager.Instance.SoundStart();
        SceneLoader.ChangeScene("Stade");
    }

    /// <summary>
    /// Whether the team holds fewer players than the format's team size, this player left out.
    /// </summary>
    bool HasRoom(TeamColor color)
    {
        return GameManager.instance.matchPlayers.FindAll(p => p.teamColor == color && p.playerIndex != _playerIndex).Count < (int)GameManager.instance.matchFormat;
    }

    /// <summary>
    /// Index of this player's entry in GameManager.matchPlayers, or -1.
    /// </summary>
    int FindPlayer()
    {
        for (int i = 0; i < GameManager.instance.matchPlayers.Count; i++)
        {
            if (GameManager.instance.matchPlayers[i].playerIndex == _playerIndex)
            {
                return i;
            }
        }
        return -1;
    }

    void OnDestroy()
    {
        // The lobby players are destroyed with their scene, so a later lobby can start again.
        _isMatchStarting = false;
    }
}
