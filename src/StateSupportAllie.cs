using System;
using UnityEngine;

/// <summary>
/// Keeps near the chicken carrier: beyond 10 units it heads for where the carrier is predicted to
/// be, inside that it steps away.
/// </summary>
public class StateSupportAllie : State
{
    private float _distanceToSupport = 10f;

    private SteeringTools  _steering = new SteeringTools();

    public override void OnStart(SuperState superState)
    {
        
    }

    public override void Update(SuperState superState)
    { 
        // A carrier must exist while this state runs, since its transform is read without a null
        // check.
        Character capturedCharacter = _chicken.capturedByChara;

        Vector3 capturedCharacterPos = capturedCharacter.transform.position;
        Vector3 capturedCharacterVelocity = capturedCharacter.agent.velocity;

        Vector3 targetPos = Vector3.zero; // la position de là ou il va devoir aller, il va effectuer le seek sur ce vector

        if (Vector3.Distance(capturedCharacterPos, _character.transform.position) > _distanceToSupport)
        {
            //position lookAhead du chickenCarrier (Predict Pos)
            targetPos = capturedCharacterPos + capturedCharacterVelocity;
        }
        else
        {
            //position allant en sens inverse directionVelocity de la Predict Pos Flee
            targetPos = _character.transform.position - (Vector3.Normalize(capturedCharacterPos + capturedCharacterVelocity - _character.transform.position));
        }
        _character.agent.velocity = _steering.Seek(_character.gameObject, targetPos, _character.speed);
    }

    public override void OnQuit(SuperState superState)
    {
    }
}
