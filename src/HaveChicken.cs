/*
 * Drives an AI character that is itself carrying the chicken. Update spends a bonus when allowed
 * and leaves for the ground, ally or enemy super state as soon as the carrier is no longer this
 * character; otherwise it runs the current sub-state. On each random tick, OnRandomTickEvent picks
 * an attacking sub-state unless the player is loading or the chicken is about to blow. InitMachine
 * must run first, and it also prepares the passe and shootCage states that sub-states switch to.
 */
using UnityEngine;

public class HaveChicken : SuperState
{
    StateGoEnemyCage goEnemyCage = new StateGoEnemyCage();
    StateGoEnemyZone goEnemyZone = new StateGoEnemyZone();
    StateChickenIsGoingToBoom chickenIsGoingToBoom = new StateChickenIsGoingToBoom(); 

    public override void OnStart(StateMachineManager manager)
    {
        currentState = idle;
        currentState.OnStart(this);
    }

    public override void Update(StateMachineManager manager)
    {
        if(CheckBonus())
        {
            _player.UseBonus();
        }

        if(_chicken.capturedByChara == null) //chicken not in team
        {
            manager.SwitchSuperState(manager.chickenOnGround);
            return;
        }
        
        // The ally check runs before the enemy check; when neither fires, the carrier is this
        // character.
        if(_chicken.capturedByChara.myTeam == _player.myTeam && _chicken.capturedByChara != _character) //chicken in allie team
        {
            manager.SwitchSuperState(manager.allieHaveChicken);
            return;
        }
        
        if(_chicken.capturedByChara.myTeam != _player.myTeam)   //chicken in ennemy team
        {
            manager.SwitchSuperState(manager.chickenInTheirTeam);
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
        // While isLoading is set, the current sub-state is kept untouched.
        if(_player.isLoading)
        {
            return;
        }

        float ratio = Random.value;

        // isBoomSoon overrides the roll whenever it is set.
        if(_chicken.isBoomSoon)
        {
            SwitchState(chickenIsGoingToBoom);
            return;
        }

        // A roll above 0.4 (about 60%) heads for the enemy cage; otherwise the character goes to
        // the enemy zone.
        if(ratio > 0.4f)
        {
            SwitchState(goEnemyCage);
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
        passe.InitMachine(c, p, chicken);
        shootCage.InitMachine(c, p, chicken);
        goEnemyCage.InitMachine(c, p, chicken);
        goEnemyZone.InitMachine(c, p, chicken);
        chickenIsGoingToBoom.InitMachine(c, p, chicken);
    }
}
