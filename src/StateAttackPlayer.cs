/*
 * Turns toward the target given by SetTarget and starts one slap, then asks the super state for a
 * new random pick, so the state acts for a single Update.
 */
using UnityEngine;

public class StateAttackPlayer : State
{
    Character _target;

    public override void OnStart(SuperState superState)
    {
        
    }

    public override void Update(SuperState superState)
    {
        if(_target == null)
        {
            superState.OnRandomTickEvent();
            return;
        }

        _character.transform.LookAt(_target.transform.position); //look the target
        _character.StartSlap();

        superState.OnRandomTickEvent();
    }

    public override void OnQuit(SuperState superState)
    {
        // Clearing the target means that re-entering without SetTarget falls straight back to a
        // new pick.
        _target = null;
    }

    public void SetTarget(Character target)
    {
        _target = target;
    }
}
