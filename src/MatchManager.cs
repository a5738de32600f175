/*
 * Runs one match as a per-frame state machine. Start pulls the format, players and character
 * visuals from GameManager and spawns two Team objects; InitGame then splits the players by color
 * and links the teams as enemies. Update turns Initialisation into Travelling and Start into
 * IsStarting with the UI countdown. In Playing, it ticks the clock, moves both teams and drives
 * the chicken. A chicken explosion scores a point, freezes play and schedules the next round, or
 * in overtime ends the match once the score is no longer tied; the clock reaching zero switches on
 * overtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using static GameManager;

public class MatchManager : MonoBehaviour
{
    static MatchManager _instance;
    [Header("Paramètre de match")]
    [SerializeField] CameraMouvement cameraMouvement;
    /// <summary>
    /// Seconds; InitGame copies this into currentTime.
    /// </summary>
    [SerializeField] float matchDuration;
    /// <summary>
    /// Bounds for Random.Range on each new chicken's timer.
    /// </summary>
    [SerializeField] float maxChickenTimer;
    [SerializeField] float minChickenTimer;

    [Header("Paramètres d'équipe")]
    [SerializeField] int teamSize;
    [SerializeField] Material[] teamColors;
    [SerializeField] GameObject teamPrefab;

    [Header("Objets")]
    [SerializeField] GameObject chickenPrefab;
    [SerializeField] public Map map;
    [SerializeField] Cinemachine.CinemachineVirtualCamera VCamVictory;

    [Header("Outils Dev")]
    //DEBUG : Le paramètre désigne si le jeu démarre immédiatement ou après evenement dans le menu (pour les tests)
    public bool isGameStart;
    public bool isPlayerRotate;
    public bool isDrawMatch;
    public bool isOvertime;
    public bool isAiGame;
    public bool isDebugsInputEnable;

    public Team blueTeam;
    public Poule currentChicken;
    public Team redTeam;
    /// <summary>
    /// Seconds left; counts down only while playing outside overtime, and AudioManager reads it for
    /// its 32-second cue.
    /// </summary>
    public float currentTime;

    public bool isBlueOut;
    public bool isRedOut;
    public GameObject bonusImage;

    MatchFormat format;

    List<MatchPlayerStruct> matchSettings;

    public GameObject blueTeamPrefab;
    public GameObject redTeamPrefab;

    public GameObject winVFX;

    public MatchState matchState;

    public static MatchManager instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Keeps the first MatchManager as the shared instance; a later one destroys its own
    /// GameObject.
    /// </summary>
    private void Awake()
    {

        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }
    void Start()
    {
        matchState = MatchState.Initialisation;
        format = GameManager.instance.matchFormat;
        // The format enum's numeric value is the team size, so a format whose value is 2 gives two
        // characters per team.
        teamSize = (int)format;
        matchSettings = GameManager.instance.matchPlayers;
        // characterVisuals is indexed by the character type's numeric value, so its order must
        // follow that enum.
        blueTeamPrefab = GameManager.instance.characterVisuals[(int)GameManager.instance.blueCharacterType];
        redTeamPrefab = GameManager.instance.characterVisuals[(int)GameManager.instance.redCharacterType];
        // Walks Hud, ScoreTimer and Bonus by name; if any is missing this throws, and the rest of
        // Start, including InitGame, does not run.
        bonusImage = GameObject.Find("Hud").transform.Find("ScoreTimer").gameObject.transform.Find("Bonus").gameObject;
        GameObject teamBlue = Instantiate(teamPrefab, transform);
        blueTeam = teamBlue.GetComponent<Team>();
        GameObject teamRed = Instantiate(teamPrefab, transform);
        redTeam = teamRed.GetComponent<Team>();
        aiPlayerNames.Add(CharacterType.Ghost, ghostNames);
        aiPlayerNames.Add(CharacterType.Robot, robotNames);
        aiPlayerNames.Add(CharacterType.Alien, alienNames);
        // Must follow team creation, since InitGame calls CreateTeam on both teams.
        InitGame();
    }

    void Update()
    {
        switch (matchState)
        {
            case MatchState.Initialisation:
                // This class never sets Start, so leaving Travelling depends on whatever sets
                // matchState next.
                matchState= MatchState.Travelling;
                break;
            case MatchState.Start:
                StateStart();
                break;
            case MatchState.Playing:
                StatePlaying();
                break;
            case MatchState.EndRound:
                // Movement is stopped again every frame until InitNewRound switches back to
                // Playing.
                StopAllMovement();
                break;
            case MatchState.Pause:
                break;
            case MatchState.End:
                break;
        }
        if (isDebugsInputEnable && Keyboard.current.uKey.wasPressedThisFrame) { currentChicken.Boom();}
        if (isDebugsInputEnable && Keyboard.current.iKey.wasPressedThisFrame) { currentChicken.isAIPause = !currentChicken.isAIPause;
            blueTeam.TriggerIAMovement();
            redTeam.TriggerIAMovement();
        }
    }

    public void StateStart() 
    {
        // IsStarting has no case in Update, so the match idles there until InitNewRound or another
        // caller sets Playing.
        matchState = MatchState.IsStarting;
        UiManager.instance.StartCompteurMatch();
    }
    public void StatePlaying()
    {
        // In overtime the clock stays at 0 while rounds continue.
        if (!isOvertime)
        {
            SetTimer();
        }

        

        PlayRound();
        if (currentChicken != null)
        {
            currentChicken.MoveChicken();
            currentChicken.SetChickenTimer();
        }
    }

    IEnumerator StartRoundCoroutine()
    {
        yield return new WaitForSeconds(1f);
        InitNewRound();
    }

    IEnumerator EndRoundCoroutine()
    {
        // This wait uses scaled time, so the 0.1 slow motion stretches it: only about 0.05 s of
        // the 2 s passes during that half real second.
        yield return new WaitForSeconds(2f);
        StartCoroutine(StartRoundCoroutine());
    }

    

    /// <summary>
    /// SetTimer raises this when the clock hits zero, and MatchTimeOut subscribes to it.
    /// </summary>
    public delegate void TimeOut();
    public static event TimeOut OnTimeOut;

    public IEnumerator PouleExplosionTimeFX()
    {
        Time.timeScale = 0.1f;        
        AudioManager.Instance.SoundSlowIn();
        // A realtime wait ignores the 0.1 time scale, so slow motion lasts 0.5 s of wall time,
        // about 0.05 s of game time.
        yield return new WaitForSecondsRealtime(0.5f);
        Time.timeScale = 1f;
        AudioManager.Instance.SoundSlowOut();
        StopAllMovement();
    }

    //Initialise l'équipe et met les teams dans la variable de l'enumInit
    void InitGame()
    {
        // Any color other than Blue goes into the red list.
        List<MatchPlayerStruct> blueList = new List<MatchPlayerStruct>();
        List<MatchPlayerStruct> redList = new List<MatchPlayerStruct>();
        foreach (MatchPlayerStruct matchSetting in matchSettings)
        {
            if (matchSetting.teamColor == TeamColor.Blue)
            {
                blueList.Add(matchSetting);
            }
            else
            {
                redList.Add(matchSetting);
            }
        }

        blueTeam.CreateTeam(teamSize, TeamColor.Blue, map, blueTeamPrefab, blueList, GameManager.instance.blueSkinType);
        redTeam.CreateTeam(teamSize, TeamColor.Red, map, redTeamPrefab, redList, GameManager.instance.redSkinType);
        blueTeam.ennemiTeam = redTeam;
        redTeam.ennemiTeam= blueTeam;
        // Resets the clock and the out flags; InitNewRound, not this method, starts rounds.
        currentTime = matchDuration;
        isBlueOut = false;
        isRedOut = false;
    }

    //Réinitialise la chikcen et les team pour un nouveau round
    public void InitNewRound()
    {
        // The chicken must exist before the camera follows it and its timer is set.
        InitChicken();
        cameraMouvement.setVCamFollow(currentChicken.transform);
        blueTeam.NewRound();
        redTeam.NewRound();
        // For example, min 10 and max 20 give a timer anywhere from 10 to 20; float Random.Range
        // can return either bound.
        currentChicken.currentTimer = Random.Range(minChickenTimer, maxChickenTimer);
        matchState = MatchState.Playing;
    }

    //propre init chicken
    private void InitChicken()
    {
        // A chicken already destroyed by ChickenExplosed compares equal to null under Unity's
        // equality, so it is not destroyed again.
        if (currentChicken != null)
        {
            Destroy(currentChicken.gameObject);
        }
        GameObject go = Instantiate(chickenPrefab, map.chickenPos.position, Quaternion.Euler(0f, 90f, 0f));
        currentChicken = go.GetComponent<Poule>();
    }

    //timer de match
    private void SetTimer()
    {
        // Example: with 0.4 s left and a 0.5 s frame, currentTime clamps to 0 and OnTimeOut fires;
        // MatchTimeOut then sets isOvertime, so this stops running and the event fires once.
        currentTime -= Time.deltaTime;
        if (currentTime <= 0)
        {
            currentTime = 0;
            OnTimeOut?.Invoke();
        }
        UiManager.instance.TimerChanged(currentTime);
    }

    private void PlayRound()
    {
        blueTeam.MoveMyCharacters();
        redTeam.MoveMyCharacters();

    }

    private void ChickenExplosed(TeamColor team)
    {
        // Nothing means no team scored, so play goes on and the state does not change.
        if(team == TeamColor.Nothing)
        {
            return;
        }

        StartCoroutine(PouleExplosionTimeFX());
        AudioManager.Instance.SoundExplosion();
        matchState = MatchState.EndRound;
        if (team == TeamColor.Blue)
        {
            // Example: blue at 2 becomes 3 on a blue result; red scores the same way.
            blueTeam.SetPoints(blueTeam.points + 1);
        }
        else if (team == TeamColor.Red)
        {
            redTeam.SetPoints(redTeam.points + 1);
        }

        Destroy(currentChicken.gameObject);


        // Checked after scoring, so in overtime the point that breaks a tie ends the match.
        isDrawMatch = blueTeam.points==redTeam.points;

        if (!isOvertime)
        {
            StartCoroutine("EndRoundCoroutine");
        }
        else
        {
            // A tied overtime round plays another round; the first untied result ends the match.
            if (isDrawMatch)
            {
                StartCoroutine("EndRoundCoroutine");
            }
            else
            {
                EndMatch();
            }
        }


    }

    public void StopAllMovement()
    {
        blueTeam.StopCharacters();
        redTeam.StopCharacters();
        if(currentChicken != null)
        {
            currentChicken.agent.velocity = Vector3.zero;
        }

    }

    /// <summary>
    /// Only called when scores differ, so one of the two branches below always starts the UI
    /// result.
    /// </summary>
    private void EndMatch()
    {
        UiManager.instance.SelectedQuit();
        matchState = MatchState.End;
        Instantiate(winVFX);
        foreach (Character redCharacter in redTeam.myCharacters)
        {
            Destroy(redCharacter.gameObject);
        }
        foreach (Character blueCharacter in blueTeam.myCharacters)
        {
            Destroy(blueCharacter.gameObject);
        }

        if (blueTeam.points>redTeam.points)
        {
            StartCoroutine(UiManager.instance.EndMatch(blueTeam,teamSize));
        }
        else if(blueTeam.points < redTeam.points)
        {
            StartCoroutine(UiManager.instance.EndMatch(redTeam, teamSize));
        }

        // The victory camera goes live if no other active virtual camera has a higher priority.
        VCamVictory.Priority = 10;

    }

    private void MatchTimeOut()
    {
        // AudioManager keeps its own isOvertime flag, which its 32-second check sets.
        isOvertime = true;
        StartCoroutine(UiManager.instance.Overtime());
        AudioManager.Instance.SoundEmitrevo();
    }

    private void OnEnable()
    {
        // Both handlers are paired with removals in OnDisable.
        Poule.OnChickenBoom += ChickenExplosed;
        OnTimeOut += MatchTimeOut;
    }

    private void OnDisable()
    {
        Poule.OnChickenBoom -= ChickenExplosed;
        OnTimeOut -= MatchTimeOut;
    }

    /// <summary>
    /// Start fills this from the three serialized lists below.
    /// </summary>
    public Dictionary<CharacterType, List<string>> aiPlayerNames = new Dictionary<CharacterType, List<string>>();

    [SerializeField] List<string> ghostNames = new List<string>();
    [SerializeField] List<string> robotNames = new List<string>();
    [SerializeField] List<string> alienNames = new List<string>();


}
