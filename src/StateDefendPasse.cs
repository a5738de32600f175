/*
 * Tries to cut a pass from the opposing carrier. It finds the carrier's teammate nearest this
 * character, steers toward the midpoint between the carrier and that teammate, and attacks the
 * teammate once within 3 units. With no teammate to cover, it asks the super state for a new pick.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateDefendPasse : State
{
    SteeringTools _steering = new SteeringTools();

    public override void OnStart(SuperState superState)
    {
        
    }

    public override void Update(SuperState superState)
    {
        Character target = _chicken.capturedByChara; //character holding the chicken

        // Relies on the chicken being held: this state belongs to ChickenInTheirTeam, whose Update
        // leaves as soon as the carrier is null and before sub-states run.
        List<Character> myTeamCharacters = target.myTeam.FindMyMates(target);

        if(myTeamCharacters.Count == 0)
        {
            Debug.Log("Defense passe impossible");
            superState.OnRandomTickEvent();
            return;
        }

        Character passeChara = null;
        float passeDistance = float.MaxValue;

        foreach(Character chara in myTeamCharacters)
        {
            float distance = Vector3.Distance(chara.transform.position, _character.transform.position);
            // The strict comparison keeps the first of several equally distant teammates.
            if(distance < passeDistance) 
            {
                passeDistance = distance;
                passeChara = chara;
            }
        }

        if(passeChara == null)  //no characters close
        {
            Debug.Log("Defense passe impossible");
            superState.OnRandomTickEvent();
            return;
        }

        //find player going to pass
        Vector3 dir = target.transform.position - passeChara.transform.position;
        // For example, a carrier at (0,0,0) and a teammate at (10,0,0) give dir (-10,0,0) and
        // point (5,0,0), the middle of the passing lane.
        Vector3 point = passeChara.transform.position + (dir/2);

        _character.agent.velocity = _steering.Seek(_character.gameObject, point, _character.speed);

        if(Vector3.Distance(_character.transform.position, passeChara.transform.position) < 3) //if the player is close
        {
            superState.attackPlayer.SetTarget(passeChara);
            superState.SwitchState(superState.attackPlayer);
        }
    }

    public override void OnQuit(SuperState superState)
    {
        
    }
}
