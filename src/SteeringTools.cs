/*
 * Stateless steering helpers that return velocity vectors. Seek and Flee aim at or away from a
 * point at full speed, while Pursuit and Evade do the same for a point projected ahead along the
 * target's velocity. ApplyDesiredVelocity turns a desired velocity into a steering force capped by
 * Limit.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteeringTools
{
    public Vector3 Seek(GameObject _vehicle, Vector3 _target, float _maxSpeed)
    {
        Vector3 desiredVelocity = Vector3.zero;

        desiredVelocity = (_target - _vehicle.transform.position);
        desiredVelocity = desiredVelocity.normalized;
        desiredVelocity *= _maxSpeed;

        return desiredVelocity;
    }

    public Vector3 Flee(GameObject _vehicle, Vector3 _target, float _maxSpeed)
    {
        Vector3 desiredVelocity = Vector3.zero;

        desiredVelocity = Seek(_vehicle, _target, _maxSpeed) * -1;

        return desiredVelocity;
    }

    public Vector3 Pursuit(GameObject _vehicle, Vector3 _targetPos, Vector3 _targetVelocity, float _maxSpeed)
    {
        // Look-ahead grows with distance: a target 20 units away at max speed 10 is predicted 2
        // seconds ahead.
        float lookAheadTime = (Vector3.Distance(_vehicle.transform.position, _targetPos)) / _maxSpeed;

        Vector3 newTargetPos = _targetPos + _targetVelocity * lookAheadTime;

        return Seek(_vehicle, newTargetPos, _maxSpeed);
    }

    public Vector3 Evade(GameObject _vehicle, Vector3 _targetPos, Vector3 _targetVelocity, float _maxSpeed)
    {
        return Pursuit(_vehicle, _targetPos, _targetVelocity, _maxSpeed) * -1;
    }

    public Vector3 Limit(Vector3 _current, float _limit)
    {
        // Only the horizontal x and z parts are compared with the limit, but normalizing scales y
        // as well.
        if (_current.x * _current.x + _current.z * _current.z > _limit * _limit)
        {
            _current = _current.normalized;
            _current *= _limit;
        }

        return _current;
    }

    public Vector3 AverageVelocity(List<Vector3> _velo, float _maxSpeed)
    {
        Vector3 average = Vector3.zero;

        foreach (Vector3 velo in _velo)
        {
            average += velo;
        }

        // Only the summed direction counts here; an empty list or velocities that cancel out give
        // zero.
        return average.normalized * _maxSpeed;
    }

    public Vector3 ApplyDesiredVelocity(Vector3 _desiredVelocity, Vector3 _currentVelocity, float _maxForce)
    {
        return Limit(_desiredVelocity - _currentVelocity, _maxForce);
    }

    public SteeringTools() { }
}
