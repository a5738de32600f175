/*
 * Steers toward its own team's fondCamp point and attacks any opponent found in a 3-unit sphere
 * sweep. It stops the agent once within 0.5 units of that point.
 */
using UnityEngine;

public class StateGoAllieZone : State
{
    SteeringTools _steering = new SteeringTools();

    public override void OnStart(SuperState superState)
    {
        
    }

    public override void Update(SuperState superState)
    {
        Vector3 allieZone = _player.myTeam.allieMap.fondCamp.position;
        _character.agent.velocity = _steering.Seek(_character.gameObject, allieZone, _character.speed);
        
        //Check the characters around. If an enemy player is close, attack him
        Character target = null;
        // Same near-sphere scan as the cage defence, so the last opponent in the hit array becomes
        // the target.
        RaycastHit[] hitAll = Physics.SphereCastAll(_character.transform.position, 3f, _character.transform.position, .1f);
        foreach(RaycastHit hit in hitAll)
        {
            if(hit.transform.GetComponent<Character>() != null)
            {
                Character possibleTarget = hit.transform.GetComponent<Character>();
                if(possibleTarget.myTeam != _character.myTeam)
                {
                    target = possibleTarget;
                }
            }
        }

        //Switch State if we detect the player
        if(target != null)
        {
            superState.attackPlayer.SetTarget(target);
            superState.SwitchState(superState.attackPlayer);
        }

        // This runs even after a switch to attackPlayer in the same Update, so arriving still
        // zeroes the velocity.
        if(Vector3.Distance(allieZone,_character.transform.position) <= .5)      //if character is arrive, we can stop
        {
            _character.agent.velocity = Vector3.zero;
        }
    }

    public override void OnQuit(SuperState superState)
    {
        
    }
}
