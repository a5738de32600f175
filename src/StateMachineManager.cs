/*
 * Top-level AI controller for one character. It owns the four super states, runs the current one
 * every Update and, on a timer rerolled between 1 and 2.5 seconds, fires that super state's
 * OnRandomTickEvent. InitMachine must be called before Update: it reads the match's current
 * chicken, enters chickenOnGround and then injects the character, player and chicken into every
 * super state.
 */
using UnityEngine;

public class StateMachineManager
{
    //General settings
    private float _minRandomTimer = 1f;
    private float _maxRandomTimer = 2.5f;
    private float _currentRandomTimer;

    public Character character;
    public AIPlayer player;
    public Poule chicken;

    public SuperState currentSuperState;

    public ChickenOnGround chickenOnGround = new ChickenOnGround();
    public AllieHaveChicken allieHaveChicken = new AllieHaveChicken();
    public HaveChicken haveChicken = new HaveChicken();
    public ChickenInTheirTeam chickenInTheirTeam = new ChickenInTheirTeam();

    public void InitMachine(AIPlayer p, Character chara)
    {
        character = chara;
        player = p;

        _currentRandomTimer = Random.Range(_minRandomTimer, _maxRandomTimer);

        chicken = MatchManager.instance.currentChicken;

        currentSuperState = chickenOnGround;

        currentSuperState.OnStart(this);

        SetCharacters(p, chara);
    }

    public void SetCharacters(AIPlayer p, Character chara)
    {
        character = chara;
        player = p;

        // Every super state gets the same chicken read in InitMachine, so SetCharacters called
        // alone reuses that chicken.
        chickenOnGround.InitMachine(chara, p, chicken);
        allieHaveChicken.InitMachine(chara, p, chicken);
        haveChicken.InitMachine(chara, p, chicken);
        chickenInTheirTeam.InitMachine(chara, p, chicken);
    }

    public void Update()
    {
        // The super state's Update runs before the timer, so a super-state switch made there
        // receives this frame's tick.
        currentSuperState.Update(this);

        // The timer counts down in seconds of frame time; for example, a draw of 1.6 fires after
        // roughly 1.6 seconds and is then redrawn.
        _currentRandomTimer -= Time.deltaTime;
        if(_currentRandomTimer <= 0 )
        {
            _currentRandomTimer = Random.Range(_minRandomTimer, _maxRandomTimer);

            currentSuperState.OnRandomTickEvent();
        }
    }

    /// <summary>
    /// The old super state quits before the new one starts, and each new one's OnStart resets its
    /// sub-state to idle.
    /// </summary>
    public void SwitchSuperState(SuperState superState)
    {
        currentSuperState.OnQuit(this);

        currentSuperState = superState;
        currentSuperState.OnStart(this);
    }
}
