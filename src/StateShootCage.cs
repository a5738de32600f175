/*
 * Holds the AI still, facing the enemy team's cage, for a random wind-up, then launches the held
 * chicken with the player's launch force. The player's isLoading flag stays set during the wind-up
 * and is cleared on launch or exit. Losing the chicken at any point hands control back to the
 * random tick.
 */
using UnityEngine;

public class StateShootCage : State
{
    private float _timeToLaunch;
    private float _currentTime;


    public override void OnStart(SuperState superState)
    {
        if(_character == null || _character.chickenHolded == null)
        {
            superState.OnRandomTickEvent();
            return;
        }
        _player.currentLoadingTime = 0;
        // The wind-up is drawn between 0.1 and the last entry of forceTimers.
        _timeToLaunch = Random.Range(0.1f, _player.forceTimers[_player.forceTimers.Count - 1]);
        _currentTime = 0;
        _player.isLoading = true;
    }

    public override void Update(SuperState superState)
    {
        if(_character.chickenHolded == null)
        {
            superState.OnRandomTickEvent();
            return;
        }

        _character.agent.velocity = Vector3.zero;
        Vector3 cagePos = _player.myTeam.ennemiMap.cage.position;
        _character.transform.LookAt(cagePos);
        _currentTime += Time.deltaTime;

        if(_currentTime >= _timeToLaunch)
        {
            _player.isLoading = false;
            if (_character.isLaunching)
                return;
            _character.StartShootChicken(_player.launchForce);
        }
    }

    public override void OnQuit(SuperState superState)
    {
        _currentTime = 0;
        _timeToLaunch = 0;
        _player.isLoading = false;
        _player.currentLoadingTime = 0;
    }


}
