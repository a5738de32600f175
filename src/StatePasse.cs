/*
 * Faces the stored target, passes the chicken in one update, then lets the super state pick a new
 * state. SetTarget must be called before switching here.
 */
using UnityEngine;

public class StatePasse: State
{
    private Character _target;
    
    public override void OnStart(SuperState superState)
    {
    }
    
    public override void Update(SuperState superState)
    {
        _character.transform.LookAt(_target.transform.position);
        _character.PassChicken();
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
