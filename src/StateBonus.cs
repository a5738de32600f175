/*
 * Steers toward a bonus object while no bonus is equipped. Once a bonus is equipped, it applies
 * that bonus to the character and lets the super state choose again.
 */
using UnityEngine;

public class StateBonus : State
{
    GameObject _bonusTarget;
    SteeringTools _steering = new SteeringTools();

    public override void OnStart(SuperState superState)
    {
        
    }

    public override void Update(SuperState superState)
    {
        if (_character.myPlayer.currentBonusEquip == null)
        {
            // The steering uses the character's normal speed and overrides the agent's velocity
            // every Update until a bonus is equipped.
            if (_bonusTarget != null) {
                _character.agent.velocity = _steering.Seek(_character.gameObject, _bonusTarget.transform.position, _character.speed);
            }
            else
            {
                // With no target set and nothing equipped there is nothing to do, so the choice
                // goes back to the super state.
                superState.OnRandomTickEvent();
            }
        }
        else
        {
            _character.myPlayer.currentBonusEquip.Apply(_character.gameObject);
            superState.OnRandomTickEvent();
        }
    }

    public override void OnQuit(SuperState superState)
    {
        _bonusTarget = null;
    }

    public void SetBonusPosition(GameObject target)
    {
        _bonusTarget = target;
    }
}
