// Stand-in for Unity's navigation agent (UnityEngine.AI.NavMeshAgent), for running the game's scripts without Unity.
// There is no navigation mesh: PhysicsRuntime.Frame calls Simulate once per frame, which moves the agent on the
// horizontal plane by the velocity the scripts set and turns it toward that heading.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        /// <summary>Degrees per second.</summary>
        public float angularSpeed = 120f;
        [NonSerialized] public Vector3 velocity;

        /// <summary>Stops the agent.</summary>
        public void ResetPath()
        {
            velocity = Vector3.zero;
        }

        void OnDisable()
        {
            ResetPath();
        }

        internal void Simulate(float dt)
        {
            Vector3 heading = new Vector3(velocity.x, 0f, velocity.z);
            if (heading == Vector3.zero || dt <= 0f)
            {
                return;
            }
            transform.position = transform.position + heading * dt;
            Quaternion target = Quaternion.LookRotation(heading);
            float angle = Mathf.Acos(Mathf.Min(1f, Mathf.Abs(Quaternion.Dot(transform.rotation, target)))) * 2f * Mathf.Rad2Deg;
            float maxStep = angularSpeed * dt;
            transform.rotation = angle <= maxStep || angle < 1e-3f ? target : Quaternion.Slerp(transform.rotation, target, maxStep / angle);
        }
    }
}
