// Stand-in for Unity's Cinemachine package (namespace Cinemachine), for running the game's scripts without Unity:
// virtual cameras with a priority, a tracked dolly on a smooth waypoint path, a dolly cart, a follow offset,
// noise gains, and a brain that puts the main camera where the live virtual camera is.
using System;
using UnityEngine;
using UnityStandIn;

namespace Cinemachine
{
    /// <summary>
    /// A path measured in path units: whole numbers are the waypoints.
    /// Positions are in the path's parent space (the path's own localPosition is added to its waypoints).
    /// </summary>
    public abstract class CinemachinePathBase : MonoBehaviour
    {
        public abstract bool Looped { get; }

        public abstract int WaypointCount { get; }

        public float MinPos
        {
            get { return 0f; }
        }

        /// <summary>
        /// The last waypoint, or the waypoint count when looped (that position is the first waypoint again).
        /// </summary>
        public float MaxPos
        {
            get
            {
                int count = WaypointCount;
                if (count == 0)
                {
                    return 0f;
                }
                return Looped ? count : count - 1;
            }
        }

        /// <summary>
        /// Wraps a position into [0, count) on a looped path, clamps it to [0, last] otherwise.
        /// </summary>
        public float StandardizePos(float pos)
        {
            if (Looped && MaxPos > 0f)
            {
                return Mathf.Repeat(pos, MaxPos);
            }
            return Mathf.Clamp(pos, MinPos, MaxPos);
        }

        public abstract Vector3 EvaluatePosition(float pos);
    }

    /// <summary>
    /// A path through its waypoints, passing exactly through each one (Catmull-Rom between them).
    /// </summary>
    public class CinemachineSmoothPath : CinemachinePathBase
    {
        [Serializable]
        public struct Waypoint
        {
            public Vector3 position;
            public float roll;
        }

        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];

        public override bool Looped
        {
            get { return m_Looped; }
        }

        public override int WaypointCount
        {
            get { return m_Waypoints == null ? 0 : m_Waypoints.Length; }
        }

        /// <summary>
        /// At a whole position p this is exactly m_Waypoints[p].position + transform.localPosition.
        /// </summary>
        public override Vector3 EvaluatePosition(float pos)
        {
            int count = WaypointCount;
            if (count == 0)
            {
                return transform.localPosition;
            }
            pos = StandardizePos(pos);
            int i = Mathf.FloorToInt(pos);
            float f = pos - i;
            if (f == 0f || count == 1)
            {
                return m_Waypoints[ClampIndex(i)].position + transform.localPosition;
            }
            Vector3 p0 = m_Waypoints[ClampIndex(i - 1)].position;
            Vector3 p1 = m_Waypoints[ClampIndex(i)].position;
            Vector3 p2 = m_Waypoints[ClampIndex(i + 1)].position;
            Vector3 p3 = m_Waypoints[ClampIndex(i + 2)].position;
            float f2 = f * f;
            float f3 = f2 * f;
            Vector3 point = 0.5f * (2f * p1
                + (p2 - p0) * f
                + (2f * p0 - 5f * p1 + 4f * p2 - p3) * f2
                + (3f * p1 - p0 - 3f * p2 + p3) * f3);
            return point + transform.localPosition;
        }

        private int ClampIndex(int i)
        {
            int count = m_Waypoints.Length;
            if (m_Looped)
            {
                return ((i % count) + count) % count;
            }
            return Mathf.Clamp(i, 0, count - 1);
        }
    }

    /// <summary>
    /// Base of the parts of a virtual camera (body, noise); they sit on the virtual camera's object or a child.
    /// </summary>
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineVirtualCamera VirtualCamera
        {
            get { return GetComponentInParent<CinemachineVirtualCamera>(); }
        }

        /// <summary>
        /// Places the virtual camera's transform for this frame.
        /// </summary>
        internal virtual void MutateCameraState(CinemachineVirtualCamera vcam)
        {
        }
    }

    /// <summary>
    /// Puts the virtual camera on its path at m_PathPosition (path units) each LateUpdate.
    /// </summary>
    public class CinemachineTrackedDolly : CinemachineComponentBase
    {
        public CinemachinePathBase m_Path;
        public float m_PathPosition;

        void LateUpdate()
        {
            CinemachineVirtualCamera vcam = VirtualCamera;
            if (vcam != null)
            {
                MutateCameraState(vcam);
            }
        }

        internal override void MutateCameraState(CinemachineVirtualCamera vcam)
        {
            if (m_Path != null)
            {
                vcam.transform.localPosition = m_Path.EvaluatePosition(m_PathPosition);
            }
        }
    }

    /// <summary>
    /// Keeps the virtual camera at m_FollowOffset (world axes) from its Follow target.
    /// </summary>
    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);

        void LateUpdate()
        {
            CinemachineVirtualCamera vcam = VirtualCamera;
            if (vcam != null)
            {
                MutateCameraState(vcam);
            }
        }

        internal override void MutateCameraState(CinemachineVirtualCamera vcam)
        {
            if (vcam.m_Follow != null)
            {
                vcam.transform.position = vcam.m_Follow.position + m_FollowOffset;
            }
        }
    }

    /// <summary>
    /// Noise gains; the brain shakes the main camera by them (the virtual camera's own transform is not moved).
    /// </summary>
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;

        /// <summary>
        /// Offset in the camera's local axes at a time, bounded by the amplitude gain.
        /// </summary>
        public Vector3 NoiseOffset(float time)
        {
            if (m_AmplitudeGain == 0f)
            {
                return Vector3.zero;
            }
            float t = time * m_FrequencyGain * 2f * Mathf.PI;
            float x = 0.6f * Mathf.Sin(t * 1.1f) + 0.4f * Mathf.Sin(t * 2.3f + 1f);
            float y = 0.6f * Mathf.Sin(t * 1.3f + 2f) + 0.4f * Mathf.Sin(t * 2.9f + 0.5f);
            return new Vector3(x, y, 0f) * m_AmplitudeGain;
        }
    }

    /// <summary>
    /// A virtual camera: its transform is where the main camera goes while it has the highest Priority
    /// among the enabled virtual cameras of active objects (a tie goes to the one enabled last).
    /// </summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;
        public Transform m_LookAt;
        public int m_Priority = 10;

        [NonSerialized] internal int activationStamp;
        private static int activationCounter;

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        public Transform LookAt
        {
            get { return m_LookAt; }
            set { m_LookAt = value; }
        }

        /// <summary>
        /// The component of type T on this object or its children, or null.
        /// </summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>(true);
        }

        /// <summary>
        /// Runs the camera's components (body, then aim at LookAt) for this frame.
        /// </summary>
        public void UpdateCameraState()
        {
            foreach (CinemachineComponentBase component in GetComponentsInChildren<CinemachineComponentBase>(true))
            {
                if (component.enabled && component.GetComponentInParent<CinemachineVirtualCamera>() == this)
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
            activationCounter++;
            activationStamp = activationCounter;
        }

        void LateUpdate()
        {
            UpdateCameraState();
        }
    }

    /// <summary>
    /// On the camera: each LateUpdate copies the live virtual camera's position and rotation (plus its noise).
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        /// <summary>
        /// The virtual camera placed last, or null.
        /// </summary>
        [NonSerialized] public CinemachineVirtualCamera ActiveVirtualCamera;

        /// <summary>
        /// The enabled virtual camera, on an active object, with the highest Priority; ties go to the one
        /// enabled last. Null when there is none.
        /// </summary>
        public static CinemachineVirtualCamera FindLiveCamera()
        {
            CinemachineVirtualCamera best = null;
            foreach (CinemachineVirtualCamera vcam in Engine.Components<CinemachineVirtualCamera>())
            {
                if (vcam == null || !vcam.enabled || !vcam.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (best == null || vcam.Priority > best.Priority
                    || (vcam.Priority == best.Priority && vcam.activationStamp >= best.activationStamp))
                {
                    best = vcam;
                }
            }
            return best;
        }

        void LateUpdate()
        {
            CinemachineVirtualCamera vcam = FindLiveCamera();
            ActiveVirtualCamera = vcam;
            if (vcam == null)
            {
                return;
            }
            vcam.UpdateCameraState();
            Vector3 position = vcam.transform.position;
            Quaternion rotation = vcam.transform.rotation;
            CinemachineBasicMultiChannelPerlin noise = vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            if (noise != null && noise.enabled)
            {
                position = position + rotation * noise.NoiseOffset(Time.time);
            }
            transform.SetPositionAndRotation(position, rotation);
        }
    }

    /// <summary>
    /// Moves along its path by m_Speed path units per second (negative runs back), stopping at the path's ends
    /// (wrapping on a looped path), and puts its transform there. It does not move any camera by itself.
    /// </summary>
    public class CinemachineDollyCart : MonoBehaviour
    {
        public CinemachinePathBase m_Path;
        public float m_Speed;
        public float m_Position;

        void Update()
        {
            if (m_Path == null)
            {
                return;
            }
            m_Position = m_Path.StandardizePos(m_Position + m_Speed * Time.deltaTime);
            transform.localPosition = m_Path.EvaluatePosition(m_Position);
        }
    }
}
