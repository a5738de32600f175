// Stand-in for Unity's Camera component (UnityEngine.Camera), for running the game's scripts without Unity:
// nothing is drawn; Camera.main finds the main camera and WorldToScreenPoint is a plain perspective projection.
using UnityStandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Vertical field of view in degrees.
        /// </summary>
        public float fieldOfView = 60f;

        /// <summary>
        /// The first enabled camera, on an active object, tagged "MainCamera"; null when there is none.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.Components<Camera>())
                {
                    if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Projects a world point through this camera's position and rotation onto a screen of Screen.width by
        /// Screen.height pixels, origin bottom left; z is the point's depth in front of the camera in world units.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = Screen.height * 0.5f;
            float halfWidth = Screen.width * 0.5f;
            float focal = halfHeight / (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float depth = local.z;
            if (Mathf.Abs(depth) < 1e-6f)
            {
                depth = depth < 0f ? -1e-6f : 1e-6f;
            }
            float x = halfWidth + local.x / depth * focal;
            float y = halfHeight + local.y / depth * focal;
            return new Vector3(x, y, local.z);
        }
    }
}
