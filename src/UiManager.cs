/*
 * Drives the match HUD and its menus: the score and timer digits, the overtime label, the pause,
 * options and quit-confirmation panels, and the end-of-match screen and scoreboards. Awake keeps a
 * single reachable instance, and other code calls it through its public methods. Numbers become
 * sprite lists via IntToSprite, and a group's old child images are destroyed before new ones are
 * spawned. Each frame, Update shows the dimming overlay and selection frame while a menu is open,
 * handles Cancel, and moves the frame onto the selected button. The string currentButton records
 * which screen opened the confirmation panel, so that Yes, No and Cancel know which panel to
 * restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiManager : MonoBehaviour
{
    public static UiManager instance;
    private int scoreR;
    private int scoreB;


    [Header("In Game")]
    [SerializeField]
    private TMP_Text overtime;

    [SerializeField]
    private List<Sprite> numbers;

    [SerializeField]
    private Transform groupScoreBlue;
    [SerializeField]
    private Transform groupScoreRed;
    [SerializeField]
    private Transform groupTimer;
    [SerializeField]
    private GameObject numberPrefab;

    [Header("End Game ")]
    [SerializeField]
    TMP_Text[] victoire = new TMP_Text[3];
    [SerializeField]
    private GameObject endGame;
    [SerializeField]
    private List<GameObject> spawnVictory;
    [SerializeField]
    private List<GameObject> spawnLose;
    [SerializeField]
    private GameObject scoreTimer;
    [SerializeField]
    private GameObject bonusUi;
    [SerializeField]
    private Transform groupScoreEnd;
    public Animator endAnimUFO;

    [Header("End Score")]
    [SerializeField]
    private GameObject endLineBlue;
    [SerializeField]
    private GameObject endLineRed;
    [SerializeField]
    private GameObject endGroupBlue;
    [SerializeField]
    private GameObject endGroupRed;
    [SerializeField]
    private GameObject endScore;
    [SerializeField]
    private GameObject endUI;
    /// <summary>
    /// Built once in Start so that EndMatch starts this same enumerator; a C# iterator instance
    /// runs through only once.
    /// </summary>
    IEnumerator endScoreCoroutine;
  

    [Header("Paused ")]

    [SerializeField]
    public GameObject paused;
    [SerializeField]
    private GameObject confirm;
    [SerializeField]
    private GameObject options;
    /// <summary>
    /// Holds "QuitP" when the confirmation came from the pause panel and "QuitE" when it came from
    /// the end screen.
    /// </summary>
    private string currentButton;
    [SerializeField]
    private Image fondu;


    [SerializeField]
    private GameObject bonusImage;
    [SerializeField]
    private GameObject groupBlue;
    [SerializeField]
    private GameObject groupRed;

    [SerializeField]
    private List <Sprite> pauseLineSprites = new List<Sprite>();
   
    [Header("Player ")]
    [SerializeField]
    private List<Image> playerBlue;
    [SerializeField]
    private List<Image> playerRed;
    public List<Image> blueBonus;
    public List<Image> redBonus;
    public List<Image> blueBand;
    public List<Image> redBand;
    public List<Material> matBand;
    [SerializeField]
    private List<Sprite> sprite;

    [Header("Selected button ")]
    [SerializeField]
    private EventSystem eventSystem;
    [SerializeField]
    private List<Button> button;

    [Header("Selected")]
    [SerializeField]
    private GameObject frame;
    private Image imageFrame;

    [SerializeField]
    private GameObject startText;

    public static UiManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// A later duplicate destroys its whole GameObject, so the first instance registered stays the
    /// one behind instance and Instance.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        startText.gameObject.SetActive(false);
        endGame.gameObject.SetActive(false);
        confirm.gameObject.SetActive(false);
        paused.gameObject.SetActive(false);
        options.gameObject.SetActive(false);
        endScore.SetActive(false);
        victoire[0].gameObject.SetActive(false);
        imageFrame = frame.GetComponent<Image>();
        overtime.gameObject.SetActive(false);
        // Each team score group is seeded with one zero digit so that a score shows before the
        // first OnScoreChanged call.
        endScoreCoroutine = WaitEndForScores();
        Instantiate(numberPrefab, groupScoreBlue).GetComponent<Image>().sprite = numbers[0];
        Instantiate(numberPrefab, groupScoreRed).GetComponent<Image>().sprite = numbers[0];
    }

    // Update is called once per frame
    void Update()
    {
        // pour le frame de select
        if (!confirm.activeInHierarchy && !paused.activeInHierarchy && !options.activeInHierarchy)
        {
            fondu.gameObject.SetActive(false);
            frame.gameObject.SetActive(false);
        }
        else if (confirm.activeInHierarchy || paused.activeInHierarchy || options.activeInHierarchy)
        {
            fondu.gameObject.SetActive(true);
            frame.gameObject.SetActive(true);
        }

        // The end screen has no pause-style panel open, so the frame is forced on after the check
        // above may have hidden it.
        if (endGame.activeInHierarchy)
        {
            frame.gameObject.SetActive(true);

        }
        InputUI();
        SelectedButtonByFrame();
        // The pause panel is closed if the match has ended while it was open.
        if (MatchManager.instance.matchState == MatchState.End && paused.activeInHierarchy)
        {
            paused.SetActive(false);
        }
    }
    public void StartCompteurMatch()
    {
        startText.gameObject.SetActive(true);
    }

    public void StartMatch()
    {
        startText.gameObject.SetActive(false);
        MatchManager.instance.InitNewRound();
    }

    /// <summary>
    /// Splits a number under 1000 into digit sprites with no leading zeros; keepZero forces at
    /// least two digits. For example, 105 gives 1,0,5 because a nonzero hundreds digit keeps the
    /// middle zero; 7 gives just 7, or 0,7 with keepZero.
    /// </summary>
    public List<Sprite> IntToSprite(int number, bool keepZero)
    {
        List<Sprite> numbs = new List<Sprite>();

        int i = number / 100;
        if (i != 0)
        {
            numbs.Add(numbers[i]);
        }
        int j = (number - i * 100) / 10;
        if (j != 0 || i!=0 || keepZero)
        {
            numbs.Add(numbers[j]);
        }
        int k = number % 10;
        numbs.Add(numbers[k]);
        return numbs;
    }

    public IEnumerator Overtime()
    {
        float timer = 0;
        while (MatchManager.instance.isOvertime)
        {
            timer += Time.deltaTime;
            float wave = timer * 20f;
            overtime.gameObject.SetActive(true);
            // The second channel follows sin(timer*20), so it swings between 0 and 1 roughly three
            // times a second for as long as isOvertime stays true.
            overtime.color = new Color(255, 0.5f + 0.5f * Mathf.Sin(wave), 0f);
            yield return null;
        }



    }



    private void SelectedButtonByFrame()
    {
        GameObject selectedButton = eventSystem.currentSelectedGameObject;

        // Only objects tagged "Button" move the frame. It is centred on the button and padded by
        // 20 units, so a 160x40 button gets a 180x60 frame.
        if (selectedButton != null && selectedButton.CompareTag("Button"))
        {
            frame.transform.position = selectedButton.transform.position;
            RectTransform prtRect = selectedButton.GetComponent<RectTransform>();

            imageFrame.rectTransform.sizeDelta = new Vector2(prtRect.rect.width + 20, prtRect.rect.height + 20);
        }
    }

    public void SelectedOption()
    {
        eventSystem.SetSelectedGameObject(button[0].gameObject);
    }
    public void SelectedInOption()
    {

        eventSystem.SetSelectedGameObject(button[1].gameObject);
    }

    public void SelectedNo()
    {
        eventSystem.SetSelectedGameObject(button[2].gameObject);

    }

    public void SelectedQuit()
    {
        eventSystem.SetSelectedGameObject(button[3].gameObject);
        if (confirm.activeInHierarchy && currentButton == "QuitE")
        {
            eventSystem.SetSelectedGameObject(button[3].gameObject);
        }
    }

    /// <summary>
    /// Index teamB or teamR picks each team's portrait sprite, and both player image lists need at
    /// least teamSize entries.
    /// </summary>
    public void PlayerUi(int teamSize, int teamB, int teamR)
    {
        for (int i = 0; i < teamSize; i++)
        {
            playerBlue[i].sprite = sprite[teamB];
            playerRed[i].sprite = sprite[teamR];
        }
    }

    public IEnumerator EndMatch(Team team, int teamSize)
    {
        GameManager.instance.fadeScreen.TriggerFadeScreen(FadeScreenTransition.FadeToBlack);
        // Realtime wait, so the fade gets its 2.5 seconds even if Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(2.5f);
        AudioManager.Instance.SoundFinished();
        AudioManager.Instance.SoundJingleWin();
        endUI.SetActive(true);
        endGame.SetActive(true);
        scoreTimer.SetActive(false);
        bonusUi.SetActive(false);
        endAnimUFO.gameObject.SetActive(true);
        endAnimUFO.SetTrigger("Play");
        int blueScore = MatchManager.instance.blueTeam.points;
        int redScore = MatchManager.instance.redTeam.points;
        AudioManager.Instance.isOvertime = false;
        // Leading zeros are dropped for both scores, so a 3 to 12 result renders as the digits 3,
        // separator, 1, 2.
        List<Sprite> bStr = IntToSprite(blueScore,false);
        List<Sprite> rStr = IntToSprite(redScore, false);
        Transform parent = groupScoreEnd;
        GameObject[] childs = new GameObject[parent.childCount];
        int i = 0;
        // Children are gathered into an array before destruction. Destroy takes effect at the end
        // of the frame, so old and new digits share the group briefly until then.
        foreach (Transform child in parent)
        {
            childs[i] = child.gameObject;
            i++;
        }
        for (i = 0; i < childs.Length; i++)
        {
            Destroy(childs[i]);
        }
        foreach (Sprite sprite in bStr)
        {
            Image numberUI = Instantiate(numberPrefab, parent).GetComponent<Image>();
            numberUI.sprite = sprite;
            numberUI.rectTransform.sizeDelta = new Vector2(120, 150);
        }
        Image dash = Instantiate(numberPrefab, parent).GetComponent<Image>();
        dash.sprite = numbers[numbers.Count-1];
        dash.rectTransform.sizeDelta = new Vector2(120, 150);
        foreach (Sprite sprite in rStr)
        {
            Image numberUI = Instantiate(numberPrefab, parent).GetComponent<Image>();
            numberUI.sprite = sprite;
            numberUI.rectTransform.sizeDelta = new Vector2(120, 150);
        }
        // The skin type follows the winner's color; it is set on each UiPlayer before Init,
        // because Init applies skinEnum.
        SkinType enumSkin=  GameManager.instance.blueSkinType;
        if (team.team == TeamColor.Red)
        {
            enumSkin = GameManager.instance.redSkinType;
        }
        Debug.Log("vlMusic : " + AudioSettings.valueMusic);
        for (i = 0; i < teamSize; i++)
        {
            GenericPlayer teamPlayer = team.myPlayers[i];
            GameObject instancePlayer = Instantiate(team.visuel, spawnVictory[i].transform);
            Animator anim = instancePlayer.GetComponent<Animator>();
            anim.SetTrigger("Celebrate");
            instancePlayer.GetComponent<UiPlayer>().skinEnum = enumSkin;
            instancePlayer.GetComponent<UiPlayer>().Init();
           
        }
        
            
        // The loser is whichever of the two match teams is not the winner, found by reference
        // comparison.
        Team teamLoser = MatchManager.instance.blueTeam;
        if (team == teamLoser)
        {
            teamLoser = MatchManager.instance.redTeam;
        }
        enumSkin = GameManager.instance.blueSkinType;
        if (teamLoser.team == TeamColor.Red)
        {
            enumSkin = GameManager.instance.redSkinType;
        }
        for (i = 0; i < teamSize; i++)
        {
            GenericPlayer teamPlayer = teamLoser.myPlayers[i];
            GameObject instancePlayer = Instantiate(teamLoser.visuel, spawnLose[i].transform);
            Animator anim = instancePlayer.GetComponent<Animator>();
            anim.SetTrigger("Lose");
            instancePlayer.GetComponent<UiPlayer>().skinEnum = enumSkin;
            instancePlayer.GetComponent<UiPlayer>().Init();

        }

        victoire[0].text = team.visuel.GetComponent<UiPlayer>().nameVisual + "s Win";
        victoire[0].gameObject.SetActive(true);
        // The fade is cleared only after the whole end screen is built, so the building is hidden
        // behind black.
        GameManager.instance.fadeScreen.TriggerFadeScreen(FadeScreenTransition.FadeToClear);
       
        StartCoroutine(endScoreCoroutine);
        
    }

    public void ResetGame()
    {
        SceneLoader.ChangeScene("Stade");
    }

    public void ReturnMenu()
    {
        SceneLoader.ChangeScene("Menu");
    }

    public void Options()
    {
        scoreTimer.SetActive(false);
        options.gameObject.SetActive(true);
        paused.gameObject.SetActive(false);

    }

    /// <summary>
    /// Rebuilds the digits of one team's score group; any color other than Red goes to the blue
    /// group.
    /// </summary>
    public void OnScoreChanged(int newScore, TeamColor id)
    {
        List<Sprite> bStr = IntToSprite(newScore,false);
        Transform parent = groupScoreBlue;
        if (id == TeamColor.Red)
        {
            parent = groupScoreRed;
        }
        GameObject[] childs = new GameObject[parent.childCount];

        int i = 0;
        foreach (Transform child in parent)
        {
            childs[i] = child.gameObject;
            i++;
        }
        for (i = 0; i < childs.Length; i++)
        {
            Destroy(childs[i]);
        }
        foreach (Sprite sprite in bStr)
        {
            Image numberUI = Instantiate(numberPrefab, parent).GetComponent<Image>();
            numberUI.sprite = sprite;
        }
    }

    /// <summary>
    /// Splits seconds into two-digit minutes and seconds. For example, t = 125.7 gives minute 2 and
    /// second 5, which render as 0,2, separator, 0,5.
    /// </summary>
    public void TimerChanged(float t)
    {
        Transform parent = groupTimer;
        float minute = Mathf.FloorToInt(t / 60);
        float second = Mathf.FloorToInt(t % 60);
        List<Sprite> min = IntToSprite( (int)minute,true);
        List<Sprite> sec = IntToSprite( (int)second,true);

        GameObject[] childs = new GameObject[parent.childCount];

        int i = 0;
        foreach (Transform child in parent)
        {
            childs[i] = child.gameObject;
            i++;
        }
        for (i = 0; i < childs.Length; i++)
        {
            Destroy(childs[i]);
        }
        foreach (Sprite sprite in min)
        {
            Image numberUI = Instantiate(numberPrefab, parent).GetComponent<Image>();
            numberUI.sprite = sprite;
        }
        Image dash = Instantiate(numberPrefab, parent).GetComponent<Image>();
        dash.sprite = numbers[numbers.Count-1];
        foreach (Sprite sprite in sec)
        {
            Image numberUI = Instantiate(numberPrefab, parent).GetComponent<Image>();
            numberUI.sprite = sprite;
        }
    }

    /// <summary>
    /// Time is frozen and audio filtered even when the confirm panel is open, but the pause panel,
    /// the Pause state and the movement stop apply only when it is not.
    /// </summary>
    public void Paused()
    {
        SelectedOption();
        Time.timeScale = 0;
        AudioManager.Instance.LowPassActived(0.7f);
        if (!confirm.activeInHierarchy)
        {
            paused.SetActive(true);

            MatchManager.instance.matchState = MatchState.Pause;
            MatchManager.instance.StopAllMovement();
        }
    }

    /// <summary>
    /// Reverses Paused: the filter is set to 0 and the time scale to 1, and the state returns to
    /// Playing.
    /// </summary>
    public void UnPaused()
    {
        AudioManager.Instance.LowPassActived(0);
        paused.SetActive(false);
        MatchManager.instance.matchState = MatchState.Playing;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Records the source as "QuitP" so that No or Cancel reopens the pause panel.
    /// </summary>
    public void ActiveConfirmQuitPaused()
    {
        confirm.SetActive(true);
        SelectedNo();
        currentButton = "QuitP";
        paused.SetActive(false);

    }

    /// <summary>
    /// Records the source as "QuitE" so that No or Cancel reopens the end screen.
    /// </summary>
    public void ActiveConfirmQuitEnd()
    {
        confirm.SetActive(true);
        SelectedNo();
        currentButton = "QuitE";
        endGame.SetActive(false);


    }

    public void ActiveReset()
    {
        this.ResetGame();
    }
    public void ActiveResume()
    {
        this.UnPaused();
    }
    /// <summary>
    /// Both sources lead to the menu, and only while the confirm panel is actually open.
    /// </summary>
    public void ConfirmPausedYes()
    {

        switch (currentButton)
        {
            case "QuitP":
                if (confirm.activeInHierarchy)
                {
                    this.ReturnMenu();
                    confirm.SetActive(false);
                }

                break;

            case "QuitE":
                if (confirm.activeInHierarchy)
                {
                    this.ReturnMenu();
                    confirm.SetActive(false);
                }
                break;

        }
    }

    public void ConfirmPausedNo()
    {
        switch (currentButton)
        {

            case "QuitP":
                if (confirm.activeInHierarchy)
                {
                    confirm.SetActive(false);
                    paused.SetActive(true);
                }

                break;

            case "QuitE":
                if (confirm.activeInHierarchy)
                {
                    confirm.SetActive(false);
                    endGame.SetActive(true);

                }
                break;

        }
    }

    /// <summary>
    /// A null material hides the player's bonus icon and band by setting alpha to 0. Otherwise the
    /// material goes on the shared bonus image and on the player's icon, and both are made fully
    /// opaque.
    /// </summary>
    public void ChangeBonusImage(Material material, GenericPlayer player)
    {

         
            if (material == null)
            {
                player.myCharacter.bonusIm.color = new Color(1, 1, 1, 0);
                player.myCharacter.bonusBand.color = new Color(1, 1, 1, 0);
                return;
            }

            bonusImage.GetComponent<Image>().material = material;

            player.myCharacter.bonusIm.material = material;
            player.myCharacter.bonusIm.color = new Color(1, 1, 1, 1);

            player.myCharacter.bonusBand.color = new Color(1, 1, 1, 1);
    }

    private void InputUI()
    {
        // Acts on the release of Cancel. Each branch also checks the match state, so Cancel undoes
        // a panel only in the context that opened it.
        if (Input.GetButtonUp("Cancel"))
        {
            //active the resume of paused
            if (options.activeInHierarchy)
            {
                if (MatchManager.instance.matchState == MatchState.Pause)
                {
                    scoreTimer.SetActive(true);
                    options.SetActive(false);
                    paused.SetActive(true);
                    eventSystem.SetSelectedGameObject(button[0].gameObject);
                }
            }
            if (confirm.activeInHierarchy && currentButton == "QuitP")
            {
                if (MatchManager.instance.matchState == MatchState.Pause)
                {
                    scoreTimer.SetActive(true);
                    confirm.SetActive(false);
                    paused.SetActive(true);
                    eventSystem.SetSelectedGameObject(button[0].gameObject);

                    // The early return stops the end-screen branch below from being tested in the
                    // same press.
                    return;
                }
                
            }
           
            // active the no 
            if (confirm.activeInHierarchy && currentButton == "QuitE")
            {
                if (MatchManager.instance.matchState == MatchState.End)
                {
                    confirm.SetActive(false);
                    endGame.SetActive(true);
                    eventSystem.SetSelectedGameObject(button[3].gameObject);
                }
            }


        }


    }

    /// <summary>
    /// Same as Cancel from options, but with no match-state check and no change to the selected
    /// button.
    /// </summary>
    public void Return()
    {
        if (options.activeInHierarchy)
        {
            scoreTimer.SetActive(true);
            options.SetActive(false);
            paused.SetActive(true);
        }
    }

    /// <summary>
    /// Ascending comparison by score, so 3 sorts before 7.
    /// </summary>
    private int CompareIntOfKvp(KeyValuePair<GenericPlayer, int> a, KeyValuePair<GenericPlayer, int> b)
    {
        return a.Value.CompareTo(b.Value);
    }

    /// <summary>
    /// Fills the pause-panel scoreboards; both teams are always read from MatchManager.
    /// </summary>
    public void ScorePlayer(GenericPlayer[] players, TeamColor team)
    {

        Team blueTeam = MatchManager.instance.blueTeam; 
        Team redTeam = MatchManager.instance.redTeam; ;

        List<KeyValuePair<GenericPlayer, int>> Blue = GetScoreSort(blueTeam);
        List<KeyValuePair<GenericPlayer, int>> Red = GetScoreSort(redTeam);

        DisplayScore(true, Blue, Red);

    }

    /// <summary>
    /// Uses scaled time, unlike the fade wait in EndMatch, so the 15 seconds pass only while
    /// Time.timeScale is above zero.
    /// </summary>
    public IEnumerator WaitEndForScores()
    {
        yield return new WaitForSeconds(15f);
        endUI.SetActive(false);
        ScorePlayerEndMatch();
    }

    public void ScorePlayerEndMatch()
    {
        endScore.SetActive(true);
        Team blueTeam = MatchManager.instance.blueTeam;
        Team redTeam = MatchManager.instance.redTeam; ;

        List<KeyValuePair<GenericPlayer, int>> Blue = GetScoreSort(blueTeam);
        List<KeyValuePair<GenericPlayer, int>> Red = GetScoreSort(redTeam);

        DisplayScore(false, Blue, Red);

    }

    /// <summary>
    /// isPause chooses the pause groups or the end-screen groups as the target; the line prefabs
    /// are the end ones in both cases. Each player's name must be a key in gamePlayerDatas, or the
    /// lookup throws.
    /// </summary>
    private void DisplayScore(bool isPause, List<KeyValuePair<GenericPlayer, int>> blueScores, List<KeyValuePair<GenericPlayer, int>> redScores)
    {

        //Initialisation des variables
        Dictionary<string, GamePlayerData> gamePlayerDatas = DataManager.instance.gamePlayerDatas;
        
        //Execute pour les deux couleurs afin de faire le scores des deux teams
        for (int j = 0; j < 2; j++)
        {

            // Creation of ref by teamColor
            List<KeyValuePair<GenericPlayer, int>> scores = blueScores;
            GameObject lineScore = endLineBlue;
            Transform group = endGroupBlue.transform;

            if (isPause)
            {
                group = groupBlue.transform;
            }
            // Red procedure ref of Team is changed
            if (j == 1)
            {
                scores = redScores;
                lineScore = endLineRed;
                group = endGroupRed.transform;
                if (isPause)
                {
                    group = groupRed.transform;
                }

            }

            //Destruction des line precedente pour eviter la pollution 
            GameObject[] childs = new GameObject[group.childCount];
            int i = 0;
            foreach (Transform child in group)
            {
                childs[i] = child.gameObject;
                i++;
            }
            for (i = 0; i < childs.Length; i++)
            {
                Destroy(childs[i]);
            }

            //Variables de traitement instancification Line Score
            for (i = blueScores.Count - 1; i >= 0; i--)
            {
                LineSettingEnd obj = Instantiate(lineScore, group).GetComponent<LineSettingEnd>();
                GamePlayerData data = gamePlayerDatas[scores[i].Key.playerName];
                obj.nameP.text = scores[i].Key.playerName;
                obj.score.text = scores[i].Value.ToString();
                obj.goal.text = data.goal.ToString();
                obj.steal.text = data.steal.ToString();
                obj.explosed.text = data.explosed.ToString();
                obj.nameP.color = scores[i].Key.color;
            }
        }
    }

    /// <summary>
    /// Pairs each team player with the score stored under their name and sorts the pairs in
    /// ascending order; List.Sort is not stable, so tied players may come out in either order.
    /// </summary>
    private List<KeyValuePair<GenericPlayer, int>> GetScoreSort(Team team)
    {
        //Tri des scores des joueurs en ordre croissant afin d'afficher le meilleurs joueurs en haut du classement
        List<GenericPlayer> p = new List<GenericPlayer>();
        for (int i = 0; i < team.myPlayers.Length; i++)
        {
            p.Add(team.myPlayers[i]);
        }
        Dictionary<string, GamePlayerData> gamePlayerDatas = DataManager.instance.gamePlayerDatas;
        List<KeyValuePair<GenericPlayer, int>> scores = new List<KeyValuePair<GenericPlayer, int>>();
        for (int i = 0; i < p.Count; i++)
        {
            scores.Add(new KeyValuePair<GenericPlayer, int>(p[i], gamePlayerDatas[p[i].playerName].score));
        }
        scores.Sort(CompareIntOfKvp);

        return scores;
    }
   
}
