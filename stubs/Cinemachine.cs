// Stand-in for Unity's Cinemachine package (namespace Cinemachine), for running the game's scripts without Unity:
// virtual cameras with a priority, a tracked dolly on a smooth waypoint path, a dolly cart, a follow offset,
// noise gains, and a brain that puts the main camera where the live virtual camera is.
using System;
using UnityEngine;
using UnityStandIn;

namespace Cinemachine
{
    /// <summary>
    /// A path through its waypoints (Catmull-Rom between them), measured in path units: whole numbers are the
    /// waypoints. Positions are in the path's parent space: the path's localPosition is added to its waypoints.
    /// </summary>
    public class CinemachineSmoothPath : MonoBehaviour
    {
        [Serializable]
        public struct Waypoint
        {
            public Vector3 position;
        }

        public Waypoint[] m_Waypoints = new Waypoint[0];

        /// <summary>Clamped to the ends; at a whole position p exactly m_Waypoints[p].position + transform.localPosition.</summary>
        public Vector3 EvaluatePosition(float pos)
        {
            pos = Mathf.Clamp(pos, 0f, m_Waypoints.Length - 1);
            int i = Mathf.FloorToInt(pos);
            float f = pos - i;
            if (f == 0f)
            {
                return m_Waypoints[i].position + transform.localPosition;
            }
            Vector3 p0 = Point(i - 1);
            Vector3 p1 = Point(i);
            Vector3 p2 = Point(i + 1);
            Vector3 p3 = Point(i + 2);
            float f2 = f * f;
            return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * f2 + (3f * p1 - p0 - 3f * p2 + p3) * (f2 * f))
                + transform.localPosition;
        }

        Vector3 Point(int i)
        {
            return m_Waypoints[Mathf.Clamp(i, 0, m_Waypoints.Length - 1)].position;
        }
    }

    /// <summary>A part of the virtual camera on the same object; places it each frame.</summary>
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        internal virtual void MutateCameraState(CinemachineVirtualCamera vcam)
        {
        }
    }

    public class CinemachineTrackedDolly : CinemachineComponentBase
    {
        public CinemachineSmoothPath m_Path;
        public float m_PathPosition;

        internal override void MutateCameraState(CinemachineVirtualCamera vcam)
        {
            if (m_Path != null)
            {
                vcam.transform.localPosition = m_Path.EvaluatePosition(m_PathPosition);
            }
        }
    }

    /// <summary>Keeps the virtual camera at m_FollowOffset (world axes) from its Follow target.</summary>
    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);

        internal override void MutateCameraState(CinemachineVirtualCamera vcam)
        {
            if (vcam.m_Follow != null)
            {
                vcam.transform.position = vcam.m_Follow.position + m_FollowOffset;
            }
        }
    }

    /// <summary>Noise gains, held only: nothing is shaken.</summary>
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;
    }

    /// <summary>Each LateUpdate its components place it, then it looks at m_LookAt.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;
        public Transform m_LookAt;
        public int Priority = 10;

        [NonSerialized] internal int activationStamp;
        static int activationCounter;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponent<T>();
        }

        internal void UpdateCameraState()
        {
            foreach (CinemachineComponentBase component in GetComponents<CinemachineComponentBase>())
            {
                if (component.enabled)
                {
                    component.MutateCameraState(this);
                }
            }
            if (m_LookAt != null && m_LookAt.position != transform.position)
            {
                transform.LookAt(m_LookAt);
            }
        }

        void OnEnable()
        {
            activationStamp = ++activationCounter;
        }

        void LateUpdate()
        {
            UpdateCameraState();
        }
    }

    /// <summary>On the camera: each LateUpdate copies the live virtual camera's position and rotation.</summary>
    public class CinemachineBrain : MonoBehaviour
    {
        /// <summary>
        /// The enabled virtual camera, on an active object, with the highest Priority; ties go to the one enabled
        /// last. Null when there is none.
        /// </summary>
        public static CinemachineVirtualCamera FindLiveCamera()
        {
            CinemachineVirtualCamera best = null;
            foreach (CinemachineVirtualCamera vcam in Engine.Components<CinemachineVirtualCamera>())
            {
                if (vcam.isActiveAndEnabled && (best == null || vcam.Priority > best.Priority
                    || (vcam.Priority == best.Priority && vcam.activationStamp >= best.activationStamp)))
                {
                    best = vcam;
                }
            }
            return best;
        }

        void LateUpdate()
        {
            CinemachineVirtualCamera vcam = FindLiveCamera();
            if (vcam != null)
            {
                vcam.UpdateCameraState();
                transform.SetPositionAndRotation(vcam.transform.position, vcam.transform.rotation);
            }
        }
    }

    /// <summary>Moves along its path by m_Speed path units per second (negative runs back), stopping at the ends.</summary>
    public class CinemachineDollyCart : MonoBehaviour
    {
        public CinemachineSmoothPath m_Path;
        public float m_Speed;
        [NonSerialized] float position;

        void Update()
        {
            if (m_Path != null)
            {
                position = Mathf.Clamp(position + m_Speed * Time.deltaTime, 0f, m_Path.m_Waypoints.Length - 1);
                transform.localPosition = m_Path.EvaluatePosition(position);
            }
        }
    }
}
