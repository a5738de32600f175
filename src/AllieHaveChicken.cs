/*
 * Drives an AI character while a teammate other than itself carries the chicken. Each Update first
 * spends a bonus when CheckBonus allows, then compares the chicken's carrier with this character
 * and team and hands control to the manager's matching super state, so the current sub-state runs
 * only in the ally-carrying case. The manager's random tick calls OnRandomTickEvent, which rolls
 * the next sub-state, and SwitchState quits the old sub-state before starting the new one.
 * InitMachine must run first, since it gives every sub-state the character, player and chicken.
 */
using UnityEngine;

public class AllieHaveChicken : SuperState
{
    private StateSupportAllie support = new StateSupportAllie();
    private StateHuntPlayer huntPlayer = new StateHuntPlayer();
    private StateGoEnemyZone goEnemyZone = new StateGoEnemyZone();
    
    public override void OnStart(StateMachineManager manager)
    {
        // Each entry begins idle, and a later random tick replaces it.
        currentState = idle;
        currentState.OnStart(this);
    }

    public override void Update(StateMachineManager manager)
    {
        if(CheckBonus())
        {
            _player.UseBonus();
        }

        // This check comes first because the checks below read members of capturedByChara.
        if(_chicken.capturedByChara == null) //chicken not in team
        {
            manager.SwitchSuperState(manager.chickenOnGround);
            return;
        }

        if(_chicken.capturedByChara.myTeam != _player.myTeam)   //chicken in other team
        {
            manager.SwitchSuperState(manager.chickenInTheirTeam);
            return;
        }

        if(_chicken.capturedByChara == _character)  //allie have chicken = character have chicken
        {
            manager.SwitchSuperState(manager.haveChicken);
            return;
        }

        currentState.Update(this);
    }

    public override void OnQuit(StateMachineManager manager)
    {
        currentState.OnQuit(this);
    }

    public override void SwitchState(State state)
    {
        currentState.OnQuit(this);

        currentState = state;

        currentState.OnStart(this);
    }

    public override void OnRandomTickEvent()
    {
        // Random.value lies in [0,1]. Above 0.7 hunts (about 30%), 0.4 to 0.7 supports (about
        // 30%), and the rest heads to the enemy zone (about 40%). For example, 0.55 picks support.
        float ratio = Random.value;

        Vector3 chickenPos = _chicken.capturedByChara.transform.position;

        if(ratio > 0.7f)
        {
            SwitchState(huntPlayer);
        }
        else if(ratio > 0.4f)
        {
            SwitchState(support);
        }
        else
        {
            SwitchState(goEnemyZone);
        }
    }

    public override void InitMachine(Character c, AIPlayer p, Poule chicken)
    {
        _character = c;
        _player = p;
        _chicken = chicken;

        idle.InitMachine(c, p, chicken);
        huntPlayer.InitMachine(c, p, chicken);
        support.InitMachine(c, p, chicken);
        taclePlayer.InitMachine(c, p, chicken);
        huntPlayer.InitMachine(c, p, chicken);
        attackPlayer.InitMachine(c, p, chicken);
        goEnemyZone.InitMachine(c, p, chicken);
    }
}
