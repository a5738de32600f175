/*
 * While this character holds the chicken inside HaveChicken, switches straight to the super
 * state's shootCage state. In any other situation it asks the super state for a new random pick.
 */
using UnityEngine;

public class StateChickenIsGoingToBoom : State
{
    private float _timeMin = .5f;
    private float _timeMax = 3f;

    private float _timeToDrop;

    public override void OnStart(SuperState superState)
    {
        // Without a held chicken there is nothing to throw, so a new pick is requested before any
        // delay is drawn.
        if(_character.chickenHolded == null)
        {
            superState.OnRandomTickEvent();
            return;
        }

        _timeToDrop = Random.Range(_timeMin, _timeMax);
    }

    public override void Update(SuperState superState)
    {
        if(_character.chickenHolded == null || superState is not HaveChicken)
        {
            superState.OnRandomTickEvent();
            return;
        }

        superState.SwitchState(superState.shootCage);
    }

    public override void OnQuit(SuperState superState)
    {
        _timeToDrop = 0;
    }
}
