// Stand-in for Unity's navigation agent (UnityEngine.AI.NavMeshAgent), for running the game's scripts without Unity.
// There is no navigation mesh: the agent moves on the horizontal plane by its velocity, set by the scripts
// or steered in a straight line toward a destination. PhysicsRuntime.Frame calls Simulate once per frame.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        /// <summary>Degrees per second the agent turns toward its heading.</summary>
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;

        [NonSerialized] private Vector3 _velocity;
        [NonSerialized] private Vector3 _destination;
        [NonSerialized] private bool _hasPath;
        [NonSerialized] private bool _isStopped;

        /// <summary>Kept until changed; the agent moves by its horizontal part each frame.</summary>
        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public Vector3 destination
        {
            get { return _destination; }
            set { SetDestination(value); }
        }

        public bool isStopped
        {
            get { return _isStopped; }
            set { _isStopped = value; }
        }

        /// <summary>Heads straight for the target at speed from the next frame on; stops within stoppingDistance.</summary>
        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        /// <summary>Drops the path and stops the agent (velocity zero).</summary>
        public void ResetPath()
        {
            _hasPath = false;
            _velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            transform.position = newPosition;
            return true;
        }

        private void OnDisable()
        {
            ResetPath();
        }

        private static Vector3 Horizontal(Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }

        /// <summary>One frame: steer along the path if any, move by velocity (horizontal part), face the heading.</summary>
        internal void Simulate(float dt)
        {
            if (_isStopped || dt <= 0f)
            {
                return;
            }
            Transform t = transform;
            Vector3 step;
            if (_hasPath)
            {
                Vector3 to = Horizontal(_destination - t.position);
                float distance = to.magnitude;
                if (distance <= Mathf.Max(stoppingDistance, 1e-4f))
                {
                    ResetPath();
                    return;
                }
                _velocity = to / distance * speed;
                step = _velocity * dt;
                if (step.magnitude > distance - stoppingDistance)
                {
                    step = to / distance * (distance - stoppingDistance);
                }
            }
            else
            {
                step = Horizontal(_velocity) * dt;
            }

            if (updatePosition && step != Vector3.zero)
            {
                t.position = t.position + step;
            }

            Vector3 heading = Horizontal(_velocity);
            if (updateRotation && heading != Vector3.zero)
            {
                Quaternion target = Quaternion.LookRotation(heading);
                Quaternion current = t.rotation;
                float angle = Mathf.Acos(Mathf.Min(1f, Mathf.Abs(Quaternion.Dot(current, target)))) * 2f * Mathf.Rad2Deg;
                float maxStep = angularSpeed * dt;
                if (angle <= maxStep || angle < 1e-3f)
                {
                    t.rotation = target;
                }
                else
                {
                    t.rotation = Quaternion.Slerp(current, target, maxStep / angle);
                }
            }
        }
    }
}
