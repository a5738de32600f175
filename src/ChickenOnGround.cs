/*
 * Drives an AI character while nobody carries the chicken. Update spends a bonus when allowed,
 * then, as soon as capturedByChara is set, hands control to the own-carrier, ally or enemy super
 * state depending on who took it; otherwise it runs the current sub-state. OnRandomTickEvent,
 * fired by the manager's timer, judges whether the chicken is moving toward this team's cage and
 * rolls a sub-state from that. SwitchState quits the old sub-state before starting the new one,
 * and InitMachine must run first to give every sub-state the character, player and chicken.
 */
using UnityEngine;

public class ChickenOnGround : SuperState
{
    StateHuntPlayer huntPlayer = new StateHuntPlayer();
    StateHuntChicken huntChicken = new StateHuntChicken();

    StateDefendCage defendCage = new StateDefendCage();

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

        if(_chicken.capturedByChara != null) //chicken is held
        {
            if(_chicken.capturedByChara == _character) //player have chicken
            {
                manager.SwitchSuperState(manager.haveChicken);
                return;
            }
            else if(_chicken.capturedByChara.myTeam == _player.myTeam)  //allie have chicken
            {
                manager.SwitchSuperState(manager.allieHaveChicken);
                return;
            }
            else    //ennemy have chicken
            {
                manager.SwitchSuperState(manager.chickenInTheirTeam);
                return;
            }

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

        Vector3 chickenPos = _chicken.transform.position;

        UnityEngine.AI.NavMeshAgent chickenAgent = _chicken.agent;

        //Is the chicken goind to our, going to ennemy
        Vector3 cage = _character.myTeam.allieMap.cage.position;

        // Compares the distance to the cage now with the distance after one second at the agent's
        // current velocity; a smaller future distance means the chicken is approaching. For
        // example, a chicken 10 units away moving 2 units per second straight at the cage gives 10
        // > 8, so the approaching branch runs.
        if(Vector3.Distance(chickenPos, cage) > Vector3.Distance(chickenPos + chickenAgent.velocity, cage))  //Poule is going to our cage
        {
            // Both branches chase the chicken when the roll is above 0.2 (80%) and give the other
            // two sub-states 10% each; only which roll range maps to which of those two differs.
            if(ratio > 0.2f)
            {
                SwitchState(huntChicken);
            }
            else if(ratio > 0.1f)
            {
                SwitchState(defendCage);
            }
            else
            {
                SwitchState(huntPlayer);
            }
        }
        else
        {
            if(ratio > 0.2f)
            {
                SwitchState(huntChicken);
            }
            else if(ratio > 0.1f)
            {
                SwitchState(huntPlayer);
            }
            else
            {
                SwitchState(defendCage);
            }
        }
    }

    public override void InitMachine(Character c, AIPlayer p, Poule chicken)
    {
        _character = c;
        _player = p;
        _chicken = chicken;

        idle.InitMachine(c, p, chicken);
        huntChicken.InitMachine(c, p, chicken);
        huntPlayer.InitMachine(c, p, chicken);
        defendCage.InitMachine(c, p, chicken);
        taclePlayer.InitMachine(c, p, chicken);
        taclePoule.InitMachine(c, p, chicken);
        attackPlayer.InitMachine(c, p, chicken);
    }
}
