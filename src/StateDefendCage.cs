/*
 * Steers the character toward its own team's cage. Each Update it scans a 3-unit sphere around the
 * character for members of another team, and finding one hands that character to attackPlayer and
 * switches to it.
 */
using UnityEngine;

public class StateDefendCage : State
{
    SteeringTools _steering = new SteeringTools();

    public override void OnStart(SuperState superState)
    {
        
    }

    public override void Update(SuperState superState)
    {
        _character.agent.velocity = _steering.Seek(_character.gameObject, _player.myTeam.allieMap.cage.position, _character.speed);
        
        //Check the characters around. If an enemy player is close, attack him
        Character target = null;
        // Origin and direction are both the position and the sweep is only 0.1 units, so the hits
        // are essentially the colliders within radius 3 of the character. When several opponents
        // are hit, the last one in the array wins.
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

        if(target != null)
        {
            superState.attackPlayer.SetTarget(target);
            superState.SwitchState(superState.attackPlayer);
        }
    }

    public override void OnQuit(SuperState superState)
    {
        
    }
}
