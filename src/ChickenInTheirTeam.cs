/*
 * Drives an AI character while a member of the opposing team carries the chicken. Update spends a
 * bonus when allowed, then redirects to the ground, ally or own-carrier super state whenever the
 * carrier changes, so the current sub-state runs only while an opponent holds the chicken. Each
 * random tick from the manager re-picks a defensive sub-state through OnRandomTickEvent, and
 * SwitchState keeps the quit-then-start order. InitMachine has to be called first so each
 * sub-state holds the same character, player and chicken.
 */
using UnityEngine;

public class ChickenInTheirTeam : SuperState
{
    public StateHuntPlayer huntPlayer = new StateHuntPlayer();

    StateDefendPasse defendPasse = new StateDefendPasse();

    StateGoAllieZone allieZone = new StateGoAllieZone();

    StateDefendCage defendCage = new StateDefendCage();

    public override void OnStart(StateMachineManager manager)
    {
        // Starts idle until the first random tick chooses a behaviour.
        currentState = idle;
        currentState.OnStart(this);
    }

    public override void Update(StateMachineManager manager)
    {
        if(CheckBonus())
        {
            _player.UseBonus();
        }

        // This must come before the later checks, which dereference the carrier.
        if(_chicken.capturedByChara == null) //chicken not in team
        {
            manager.SwitchSuperState(manager.chickenOnGround);
            return;
        }

        // A teammate holding it, and not us, hands control to the ally super state.
        if(_chicken.capturedByChara.myTeam == _player.myTeam && _chicken.capturedByChara != _character)   //chicken not in their team
        {
            manager.SwitchSuperState(manager.allieHaveChicken);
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
        float ratio = Random.value;
        // This is valid only while someone holds the chicken; Update leaves this super state as
        // soon as the carrier is null, before the manager fires the tick.
        Vector3 chickenPos = _chicken.capturedByChara.transform.position;

        //Quel joueur a la poule ?
        if(Vector3.Distance(_character.transform.position, chickenPos ) < 10)   //distance du personnage a la poule
        {
            SwitchState(huntPlayer);
        }
        else if(ratio > 0.5f)
        {
            if(Random.value > 0.5f)
            {
                SwitchState(defendCage);
            }
            else
            {
                SwitchState(allieZone);
            }
        }
        else if(ratio > 0.25f)
        {
            SwitchState(huntPlayer);
            
        }
        else
        {
            SwitchState(defendPasse);
        }
    }

    public override void InitMachine(Character c, AIPlayer p, Poule chicken)
    {
        _character = c;
        _player = p;
        _chicken = chicken;

        idle.InitMachine(c, p, chicken);
        huntPlayer.InitMachine(c, p, chicken);
        defendPasse.InitMachine(c, p, chicken);
        taclePlayer.InitMachine(c, p, chicken);
        defendCage.InitMachine(c, p, chicken);
        allieZone.InitMachine(c, p, chicken);
        attackPlayer.InitMachine(c, p, chicken);
    }
}
