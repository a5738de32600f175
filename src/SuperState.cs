/*
 * Abstract base for a layer of the AI state machine. It owns one instance each of the pass, shoot,
 * idle, attack and tackle states and tracks the active one. Derived classes define switching,
 * random transitions and binding to a character, player and chicken.
 */
using UnityEngine;

public abstract class SuperState
{
    public State currentState;

    public StatePasse passe = new StatePasse();
    public StateShootCage shootCage = new StateShootCage();
    public StateIdle idle = new StateIdle();
    public StateAttackPlayer attackPlayer = new StateAttackPlayer();
    public StateTaclePlayer taclePlayer = new StateTaclePlayer();
    public StateTaclePoule taclePoule = new StateTaclePoule();

    protected Character _character;
    protected AIPlayer _player;
    protected Poule _chicken;

    public abstract void OnStart(StateMachineManager manager);
    public abstract void Update(StateMachineManager manager);
    public abstract void OnQuit(StateMachineManager manager);

    public abstract void SwitchState(State state);
    public abstract void OnRandomTickEvent();

    public abstract void InitMachine(Character c, AIPlayer p, Poule chicken);

    /// <summary>
    /// True when the player has a bonus equipped.
    /// </summary>
    protected bool CheckBonus()
    {
        return _player.currentBonusEquip != null;   
    }
    
}
