/*
 * Turns and dashes once at the chicken, then returns to the random tick.
 */
using UnityEngine;

public class StateTaclePoule: State
{
    public override void OnStart(SuperState superState)
    {
    }
    
    public override void Update(SuperState superState)
    {
        // Aims two velocity-lengths ahead of the chicken.
        _character.transform.LookAt(_chicken.transform.position + _chicken.agent.velocity * 2);
        _character.Dash();
        superState.OnRandomTickEvent();
    }
    
    public override void OnQuit(SuperState superState)
    {
    }


}
