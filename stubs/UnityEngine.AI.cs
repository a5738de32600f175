// Stand-in for Unity's navigation agent (UnityEngine.AI.NavMeshAgent), for running the game's scripts without Unity.
// There is no baked navigation mesh: PhysicsRuntime.Frame calls Simulate once per frame, which moves the agent on the
// horizontal plane by the velocity the scripts set and turns it toward that heading; the walkable ground is the
// height the agent was enabled at, less the solid static boxes (walls) that stand on it.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        /// <summary>Degrees per second.</summary>
        public float angularSpeed = 120f;
        [NonSerialized] public Vector3 velocity;
        public float radius = 0.5f;
        [NonSerialized] float _ground;

        /// <summary>Stops the agent.</summary>
        public void ResetPath()
        {
            velocity = Vector3.zero;
        }

        void OnEnable()
        {
            _ground = transform.position.y;
        }

        void OnDisable()
        {
            ResetPath();
        }

        /// <summary>Keeps the agent on the ground and out of the walls, pushed back across the nearest side.</summary>
        internal void StayOnMesh(List<BoxCollider> walls)
        {
            Vector3 p = transform.position;
            p.y = _ground;
            foreach (BoxCollider wall in walls)
            {
                Vector3 d = p - wall.Center;
                float x = wall.Half.x + radius - Mathf.Abs(d.x);
                float z = wall.Half.z + radius - Mathf.Abs(d.z);
                if (x > 0f && z > 0f)
                {
                    p += x < z ? new Vector3(Mathf.Sign(d.x) * x, 0f, 0f) : new Vector3(0f, 0f, Mathf.Sign(d.z) * z);
                }
            }
            transform.position = p;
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
