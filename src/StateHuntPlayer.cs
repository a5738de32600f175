/*
 * Picks an enemy character and runs at it with seek steering. It hands over to the attack state
 * when close, or to the tackle state when a dash was rolled. The target is the chicken's carrier
 * if that carrier is on the other team; otherwise it is the enemy nearest this character. With no
 * enemies it falls back to the super state's random tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StateHuntPlayer: State
{
    private SteeringTools  _steering = new SteeringTools();
    private Character _target;
    private bool isDash = false;
    private float chanceToDash = 1f/4;

    public override void OnStart(SuperState superState)
    {
        if (UnityEngine.Random.value < chanceToDash)
        {
            isDash = true;
        }
        
        // A chicken that is uncarried or carried by a teammate falls through to the nearest-enemy
        // search.
        if (_chicken.capturedByChara != null && _chicken.capturedByChara.myTeam != _player.myTeam)
        {
            _target = _chicken.capturedByChara;
        }
        else
        {
            List<Character> ennemisList = _player.myTeam.ennemiTeam.myCharacters;
            float dist = float.MaxValue;
            Character target = null;
            foreach (Character character in ennemisList)
            {
                float characterDist = Vector3.Distance(_character.transform.position, character.transform.position);
                // Strict less-than keeps the first of equally distant enemies.
                if (characterDist < dist)
                {
                    dist = characterDist;
                    target = character;
                }
            }

            if (target == null)
            {
                Debug.Log("pas d'adversaire a attaqué");
                superState.OnRandomTickEvent();
                return;
            }
            else
            {
                _target = target;
            }
        }
    }
    
    public override void Update(SuperState superState)
    {
        _character.agent.velocity = _steering.Seek(_character.gameObject, _target.transform.position, _character.speed);
        
        
        // The 3-unit attack check wins over the 10-unit dash check: at 5 units with a dash rolled
        // it tackles, and at 2 units it attacks.
        if (Vector3.Distance(_character.transform.position, _target.transform.position) < 3f)
        {
            superState.attackPlayer.SetTarget(_target);
            superState.SwitchState(superState.attackPlayer);
        }
        else if (Vector3.Distance(_character.transform.position, _target.transform.position) < 10f && isDash)
        {
            superState.taclePlayer.SetTarget(_target);
            superState.SwitchState(superState.taclePlayer);
        }
    }
    
    public override void OnQuit(SuperState superState)
    {
        _target = null;
        isDash = false;
    }
}
