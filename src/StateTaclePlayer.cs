/*
 * Turns toward the target given by SetTarget, dashes once and hands straight back to the random
 * tick. With no target it skips the dash, and OnQuit clears the target, so each entry needs a
 * fresh SetTarget.
 */
using UnityEngine;

public class StateTaclePlayer: State
{
    private Character _target;
    
    public override void OnStart(SuperState superState)
    {
    }
    
    public override void Update(SuperState superState)
    {
        if (_target == null)
        {
            superState.OnRandomTickEvent();
            return;
        }

        _character.transform.LookAt(_target.transform.position);
        _character.Dash();
        superState.OnRandomTickEvent();
    }
    
    public override void OnQuit(SuperState superState)
    {
        _target = null;
    }

    public void SetTarget(Character target)
    {
        _target = target;
    }
}
