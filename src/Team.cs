/*
 * Builds and runs one side of the match. CreateTeam picks the team's map halves and AI names,
 * creates a Human for each entry in the player list (unless it is an AI game) and fills the
 * remaining slots with AI players. CreateCharacters then spawns one character per slot and links
 * each player and character both ways. NewRound respawns and reinitializes the characters,
 * MoveMyCharacters drives them each frame, and SwitchCharacter or AutoSwitch exchange a human's
 * character with an AI player's. The team also keeps its score and reacts to pause and
 * chicken-caught events while enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;


public class Team : MonoBehaviour
{
    public List<Character> myCharacters;
    int _teamSize;
    public MapTeam allieMap;
    public MapTeam ennemiMap;
    public TeamColor team;
    public SkinType skin;
    
    public GenericPlayer[] myPlayers;
    public int points;
    public Team ennemiTeam;

    public GameObject visuel;

    [Header("Prefabs")]
    [SerializeField] GameObject characterPrefab;
    [SerializeField] GameObject humanPrefab;
    [SerializeField] GameObject aiPrefab;

    /// <summary>
    /// Count the characters already given a blue or red UI bonus slot and serve as the next index
    /// into UiManager's arrays.
    /// </summary>
    int blueCount = 0;
    int redCount = 0;

    /// <summary>
    /// Index of the next AI player that SwitchCharacter swaps with, cycling through aiPlayers.
    /// </summary>
    int _switchId = 0;

    [Header("Outils dev")]
    [SerializeField] bool isAIActive;

    public void SetPoints(int _point)
    {
        points = _point;
        UiManager.instance.OnScoreChanged(points, team);
    }

    public List<t> GetRandomElements<t>(IEnumerable<t> list, int elementsCount)
    {
        // Shuffles by sorting on a fresh GUID per element and takes the first elementsCount; a
        // shorter input is returned whole.
        return list.OrderBy(x => Guid.NewGuid()).Take(elementsCount).ToList();
    }

    public void CreateTeam(int sizeTeam, TeamColor teamColor, Map map, GameObject prefabs, List<MatchPlayerStruct> mps, SkinType mySkin)
    {
        skin = mySkin;
        // AI control is switched on for each new team, whatever the inspector setting.
        isAIActive = true;

        points = 0;

        _teamSize = sizeTeam;
        team = teamColor;
        visuel = prefabs;
        _switchId = 0;

        List<string> names;
        if (team == TeamColor.Blue)
        {
            allieMap = map.blue;
            ennemiMap = map.red;
            // The name list must hold at least as many names as there are AI slots; for example, a
            // team of 3 with one human uses rndNames[0] and rndNames[1].
            names = MatchManager.instance.aiPlayerNames[GameManager.instance.blueCharacterType];
        }
        else
        {
            allieMap = map.red;
            ennemiMap = map.blue;
            names = MatchManager.instance.aiPlayerNames[GameManager.instance.redCharacterType];
        }

        //spawn persos et joueurs
        myPlayers = new GenericPlayer[_teamSize];
        myCharacters = new List<Character>();

        List<string> rndNames = new List<string>();
        rndNames = GetRandomElements(names, sizeTeam);

        teamColor.ToString();

        int i = 0;
        //instantiate human players
        if (MatchManager.instance.isAiGame == false)
        {
            // mps may hold at most sizeTeam entries, since each human takes the next slot in
            // myPlayers.
            foreach (MatchPlayerStruct mp in mps)
            {
                var tempPlayer = Instantiate(humanPrefab).GetComponent<Human>();
                myPlayers[i] = tempPlayer;
                tempPlayer.color = GameManager.instance.playerColors[mp.playerIndex];
                tempPlayer.playerName = "Player " + (mp.playerIndex + 1);
                // playerIndex is one-based for humans, while AI players keep 0. CreateCharacters
                // uses it to pick a band material from matBand.
                tempPlayer.playerIndex = (mp.playerIndex + 1);

                var pl = tempPlayer.GetComponent<PlayerInput>();

                if (mp.playerGamepad == null)
                {
                    pl.SwitchCurrentControlScheme("KeyboardMouse", Keyboard.current, Mouse.current);
                }
                else
                {
                    pl.SwitchCurrentControlScheme("Gamepad", mp.playerGamepad);
                }


                i++;
            }
        }

        //intantiate ai players
        int nameId = 0;
        // The remaining slots become white AI players, named in order from the shuffled list.
        while (i < _teamSize)
        {
            var tempPlayer = Instantiate(aiPrefab);
            myPlayers[i] = tempPlayer.GetComponent<AIPlayer>();
            myPlayers[i].playerName = rndNames[nameId];
            myPlayers[i].color = Color.white;
            myPlayers[i].playerIndex = 0;
            i++;
            nameId++;
        }

        CreateCharacters();
        
        foreach(GenericPlayer gp in myPlayers)
        {
            DataManager.instance.gamePlayerDatas.Add(gp.playerName, new GamePlayerData());
        }

        foreach(GenericPlayer gp in myPlayers)
        {
            if(gp is AIPlayer)
            {
                var aiPlayer = gp as AIPlayer;

                // Only AI players are collected, in slot order, as the pool for character swaps.
                aiPlayers.Add(aiPlayer);
            }
        }
    }

    public void NewRound()
    {
        for (int i = 0; i < _teamSize; i++)
        {
            // In one-versus-one, the single character always respawns at spawn point 2.
            Vector3 spawnPos = allieMap.spawnPos[i].position;

            if (GameManager.instance.matchFormat == MatchFormat.OneVOne)
            {
                spawnPos = allieMap.spawnPos[2].position;
            }

            // Relinks slot i's player, character and team each round, because swaps during play
            // change which player holds which character.
            myCharacters[i].myPlayer = myPlayers[i];
            myPlayers[i].myCharacter = myCharacters[i];
            myPlayers[i].myTeam = this;

            myPlayers[i].myCharacter.ExplusionTimer = 3;
            myPlayers[i].Init();

            // Characters still in play return to spawn with hit cleared. An out character comes
            // back only if turnOut is set; otherwise it stays where it is.
            if (!myPlayers[i].myCharacter.isOut)
            {
                myPlayers[i].myCharacter.transform.SetPositionAndRotation(spawnPos, Quaternion.identity);
                myPlayers[i].myCharacter.agent.enabled = true;
                myPlayers[i].myCharacter.isHit = false;
            }
            else
            {
                if (myPlayers[i].myCharacter.turnOut)
                {
                    myPlayers[i].myCharacter.transform.SetPositionAndRotation(spawnPos, Quaternion.identity);
                    myPlayers[i].myCharacter.agent.enabled = true;
                    myPlayers[i].myCharacter.isOut = false;
                }
                
            }

            myPlayers[i].currentBonusEquip = null;
        }

        UpdateVisualSelection();

        foreach(GenericPlayer p in myPlayers)
        {
            p.myCharacter.InitNewRound();
            UiManager.instance.ChangeBonusImage(null, p);

            if(p is not Human)
            {
                (p as AIPlayer).InitStateMachine();
            }
        }
    }

    public void CreateCharacters()
    {
        // Destroys characters from an earlier build; entries already destroyed compare equal to
        // null and are skipped.
        foreach (Character c in myCharacters)
        {
            if (c != null)
            {
                Destroy(c.gameObject);
            }
        }

        myCharacters = new List<Character>();

        for (int i = 0; i < _teamSize; i++)
        {
            Vector3 spawnPos;

            if (GameManager.instance.matchFormat == MatchFormat.OneVOne)
            {
                spawnPos = allieMap.spawnPos[2].position;
            }
            else
            {
                spawnPos = allieMap.spawnPos[i].position;
            }

            GameObject charaGO;

            // Blue characters face the default direction, while red ones are turned 180 degrees
            // about the vertical axis.
            if(team == TeamColor.Blue)
                charaGO = Instantiate(characterPrefab, spawnPos, Quaternion.identity);
            else
                charaGO = Instantiate(characterPrefab, spawnPos, Quaternion.Euler(0,180,0));

            myCharacters.Add(charaGO.GetComponent<Character>());

            var v = Instantiate(visuel, myCharacters[i].visuelRoot);
            v.GetComponent<PlayersFx>().scriptChara = myCharacters[i];
            myCharacters[i].anim = v.GetComponent<Animator>();

            v.GetComponent<UiPlayer>().skinEnum = skin;
            v.GetComponent<UiPlayer>().Init();

            myCharacters[i].myTeam = this;
            myPlayers[i].myCharacter = myCharacters[i];
            myPlayers[i].myTeam = this;
            myPlayers[i].currentBonusEquip = null;
            myCharacters[i].myPlayer = myPlayers[i];

            myCharacters[i].visual = v;

            myCharacters[i].InitCharacter();

            myCharacters[i].uiPlayer.colorP = myPlayers[i].color;

            // Each character takes the next bonus image and band slot for its color, and its band
            // material comes from its player's index.
            if(team == TeamColor.Blue)
            {
                myCharacters[i].GetComponent<Character>().bonusIm = UiManager.instance.blueBonus[blueCount];
                myCharacters[i].GetComponent<Character>().bonusBand = UiManager.instance.blueBand[blueCount];
                myCharacters[i].GetComponent<Character>().bonusBand.material = UiManager.instance.matBand[myCharacters[i].myPlayer.playerIndex]; ;

                UiManager.instance.ChangeBonusImage(null, myCharacters[i].myPlayer);

                blueCount++;
            }
            else
            {
                myCharacters[i].GetComponent<Character>().bonusIm = UiManager.instance.redBonus[redCount];
                myCharacters[i].GetComponent<Character>().bonusBand = UiManager.instance.redBand[redCount];
                myCharacters[i].GetComponent<Character>().bonusBand.material = UiManager.instance.matBand[myCharacters[i].myPlayer.playerIndex];

                UiManager.instance.ChangeBonusImage(null, myCharacters[i].myPlayer);


                redCount++;
            }

            
        }

        

        UpdateVisualSelection();

        foreach (GenericPlayer p in myPlayers)
        {
            if (p is not Human)
            {
                (p as AIPlayer).InitStateMachine();
            }
        }
    }

    public void MoveMyCharacters()
    {
        for (int i = 0; i < _teamSize; i++)
        {
            

            // With AI active, every player moves and acts. With it off, only humans do, and AI
            // characters have their paths cleared so they stand still.
            if (isAIActive)
            {
                myPlayers[i].MoveCharacter();
                myPlayers[i].DoActions();
            }
            else
            {
                if (myPlayers[i].GetType() == typeof(Human))
                {
                    myPlayers[i].MoveCharacter();
                    myPlayers[i].DoActions();
                }
                else
                {
                    myPlayers[i].myCharacter.agent.ResetPath();
                }
            }
        }
            
    }

    public void StopCharacters()
    {
        for (int i = 0; i < _teamSize; i++)
        {
            // Characters without a nav agent are skipped; the rest have both their agent and
            // rigidbody velocities set to zero.
            if(myCharacters[i].agent == null)
            {
                continue;
            }

            myCharacters[i].agent.velocity = Vector3.zero;
            myCharacters[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
            
        }
    }

    public void UpdateVisualSelection()
    {
        foreach (GenericPlayer gp in myPlayers)
        {
            // Recolors each character's marker with its current player's color, so after a swap
            // the marker follows the human.
            gp.myCharacter.uiPlayer.colorP = gp.color;
        }
    }

    public List<Character> FindMyMates(Character chara)
    {
        List<Character> res = new List<Character>();

        for (int i = 0; i < myCharacters.Count; i++)
        {
            if (myCharacters[i] != chara)
                res.Add(myCharacters[i]);
        }

        return res;
    }

    public void SwitchCharacter(Human human)
    {
        // With no AI teammates there is nothing to swap. Otherwise the index advances round-robin,
        // so with 2 AI players it goes 0, 1, 0.
        if (aiPlayers.Count == 0)
            return;

        var aiPlayer = aiPlayers[_switchId];

        var characHuman = human.myCharacter;

        human.myCharacter = aiPlayer.myCharacter;
        aiPlayer.myCharacter = characHuman;

        // The back-links are reset after the exchange so each character points to its new
        // controller.
        human.myCharacter.myPlayer = human;
        aiPlayer.myCharacter.myPlayer = aiPlayer;

        aiPlayer.ChangeCharacter();

        _switchId = (_switchId + 1) % aiPlayers.Count;

        UpdateVisualSelection();
    }

    void AutoSwitch()
    {
        var chara = MatchManager.instance.currentChicken.capturedByChara;

        // Acts only when one of this team's AI-controlled characters caught the chicken. The first
        // human found takes that character, and the AI gets the human's old one.
        if (chara == null || chara.myTeam != this || chara.myPlayer is Human)
            return;

        foreach (var p in myPlayers)
        {
            if (p is Human)
            {
                var aiPlayer = chara.myPlayer as AIPlayer;
                var characHuman = p.myCharacter;

                p.myCharacter = aiPlayer.myCharacter;
                aiPlayer.myCharacter = characHuman;

                aiPlayer.myCharacter.myPlayer = aiPlayer;
                p.myCharacter.myPlayer = p;

                aiPlayer.ChangeCharacter();
                UpdateVisualSelection();

                return;
            }
        }


    }

    public List<AIPlayer> aiPlayers = new List<AIPlayer>();

    void SendScore()
    {
        UiManager.instance.ScorePlayer(myPlayers, team);
    }

    private void OnEnable()
    {
        // The static events are subscribed only while enabled, so a disabled team gets no pause or
        // catch notifications.
        Human.OnPaused += SendScore;
        Poule.OnChickenCatched += AutoSwitch;
    }

    private void OnDisable()
    {
        Human.OnPaused -= SendScore;
        Poule.OnChickenCatched -= AutoSwitch;
    }

    public void TriggerIAMovement()
    {
        // Toggles AI control; switching it off also zeroes every character's velocity once.
        isAIActive = !isAIActive;
        if (!isAIActive) StopCharacters();
    }
}
