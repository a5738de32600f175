// Stand-in for Unity's Camera component (UnityEngine.Camera), for running the game's scripts without Unity:
// nothing is drawn; Camera.main finds the main camera and WorldToScreenPoint is a plain perspective projection.
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera, on an active object, tagged "MainCamera"; null when there is none.</summary>
        public static Camera main
        {
            get { return Engine.Components<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>
        /// Through a vertical field of view of 60 degrees onto Screen.width by Screen.height pixels, origin bottom
        /// left; z is the point's depth in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height * 0.5f / 0.57735026f; // tan 30 degrees
            return new Vector3(Screen.width * 0.5f + local.x / local.z * focal, Screen.height * 0.5f + local.y / local.z * focal, local.z);
        }
    }
}
