/*
 * Chases the chicken with pursuit steering that leads its current velocity. On entry there is a
 * one-in-four chance to arm a dash, and an armed chaser within 10 units switches to the
 * chicken-tackle state.
 */
using System;
using UnityEngine;

public class StateHuntChicken: State
{
    private SteeringTools  _steering = new SteeringTools();
    private bool isDash = false;
    private float chanceToDash = 1f/4;
    public override void OnStart(SuperState superState)
    {
        if (UnityEngine.Random.value < chanceToDash)
        {
            isDash = true;
        }
    }
    
    public override void Update(SuperState superState)
    {
        _character.agent.velocity = _steering.Pursuit(_character.gameObject, _chicken.transform.position, _chicken.agent.velocity, _character.speed);

        if (Vector3.Distance(_character.transform.position, _chicken.transform.position) < 10f && isDash)
        {
            superState.SwitchState(superState.taclePoule);
        }
    }
    
    public override void OnQuit(SuperState superState)
    {
        // Clears the dash so the next entry rolls again.
        isDash = false;
    }
}
