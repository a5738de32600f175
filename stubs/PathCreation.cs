// A small working replacement of the PathCreation path library (namespace PathCreation), for running the
// game's scripts without Unity: a cubic Bezier path through anchor points with automatic control points,
// sampled into a vertex path that answers points, rotations and distances along it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathCreation
{
    /// <summary>xz flattens the points onto y = 0.</summary>
    public enum PathSpace
    {
        xyz,
        xz
    }

    /// <summary>Beyond the path's ends: Loop wraps around, Reverse goes back and forth, Stop stays at the end.</summary>
    public enum EndOfPathInstruction
    {
        Loop,
        Reverse,
        Stop
    }

    /// <summary>
    /// Cubic Bezier segments through anchor points, in the path's local space. Each anchor's control points lie along
    /// its tangent, a third of the way to the neighbouring anchor; a closed path joins the last anchor to the first.
    /// </summary>
    [Serializable]
    public class BezierPath
    {
        [SerializeField] List<Vector3> anchors;
        [SerializeField] bool isClosed;

        /// <summary>For the engine's copy of a serialized path.</summary>
        BezierPath()
        {
        }

        public BezierPath(IEnumerable<Vector3> points, bool isClosed, PathSpace space)
        {
            anchors = points.Select(p => space == PathSpace.xz ? new Vector3(p.x, 0f, p.z) : p).ToList();
            this.isClosed = isClosed;
        }

        /// <summary>Anchors at the transforms' world positions.</summary>
        public BezierPath(Transform[] transforms, bool isClosed, PathSpace space) : this(transforms.Select(t => t.position), isClosed, space)
        {
        }

        internal int NumSegments
        {
            get { return isClosed ? anchors.Count : anchors.Count - 1; }
        }

        /// <summary>Segment s: anchor, control, control, anchor.</summary>
        internal Vector3[] Segment(int s)
        {
            Vector3 a = anchors[s];
            Vector3 b = anchors[(s + 1) % anchors.Count];
            float control = Vector3.Distance(a, b) * (1f / 3f);
            return new Vector3[] { a, a + Tangent(s) * control, b - Tangent((s + 1) % anchors.Count) * control, b };
        }

        /// <summary>Along the line from the previous to the next anchor; at an open path's end, toward its neighbour.</summary>
        Vector3 Tangent(int i)
        {
            int n = anchors.Count;
            Vector3 dir = Vector3.zero;
            if (isClosed || i > 0)
            {
                dir -= (anchors[(i - 1 + n) % n] - anchors[i]).normalized;
            }
            if (isClosed || i < n - 1)
            {
                dir += (anchors[(i + 1) % n] - anchors[i]).normalized;
            }
            return dir.magnitude < 1e-6f ? Vector3.zero : dir.normalized;
        }
    }

    /// <summary>
    /// A Bezier path sampled into vertices at most 0.1 apart, with cumulative distances, kept in the path's local
    /// space; points and rotations are returned in world space through the owner's transform.
    /// </summary>
    public class VertexPath
    {
        readonly Transform transform;
        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> distances = new List<float>();

        internal VertexPath(BezierPath bezierPath, Transform transform)
        {
            this.transform = transform;
            Vector3[] p = null;
            for (int s = 0; s < bezierPath.NumSegments; s++)
            {
                p = bezierPath.Segment(s);
                float roughLength = Vector3.Distance(p[0], p[1]) + Vector3.Distance(p[1], p[2]) + Vector3.Distance(p[2], p[3]);
                int samples = Math.Max(8, Mathf.CeilToInt(roughLength / 0.1f));
                for (int k = 0; k < samples; k++)
                {
                    float t = k / (float)samples;
                    float u = 1f - t;
                    Add(u * u * u * p[0] + 3f * u * u * t * p[1] + 3f * u * t * t * p[2] + t * t * t * p[3]);
                }
            }
            Add(p[3]);
        }

        void Add(Vector3 point)
        {
            distances.Add(points.Count == 0 ? 0f : distances[distances.Count - 1] + Vector3.Distance(points[points.Count - 1], point));
            points.Add(point);
        }

        public float length
        {
            get { return distances[distances.Count - 1]; }
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            float f;
            int i = Locate(dst, endOfPathInstruction, out f);
            return transform.TransformPoint(Vector3.Lerp(points[i], points[i + 1], f));
        }

        /// <summary>Facing along the path, up toward y.</summary>
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            float f;
            int i = Locate(dst, endOfPathInstruction, out f);
            return transform.rotation * Quaternion.LookRotation(points[i + 1] - points[i]);
        }

        /// <summary>Distance along the path of its point nearest to a world position.</summary>
        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            Vector3 p = transform.InverseTransformPoint(worldPoint);
            float bestDistance = float.MaxValue;
            float bestAlong = 0f;
            for (int i = 0; i < points.Count - 1; i++)
            {
                Vector3 ab = points[i + 1] - points[i];
                float sqr = Vector3.Dot(ab, ab);
                float t = sqr > 0f ? Mathf.Clamp01(Vector3.Dot(p - points[i], ab) / sqr) : 0f;
                float d = (p - (points[i] + ab * t)).magnitude;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    bestAlong = Mathf.Lerp(distances[i], distances[i + 1], t);
                }
            }
            return bestAlong;
        }

        /// <summary>The edge (vertex i to i + 1) and the fraction f along it at a distance, after the end instruction.</summary>
        int Locate(float dst, EndOfPathInstruction endOfPathInstruction, out float f)
        {
            float total = length;
            dst = endOfPathInstruction == EndOfPathInstruction.Loop ? Mathf.Repeat(dst, total)
                : endOfPathInstruction == EndOfPathInstruction.Reverse ? Mathf.PingPong(dst, total) : Mathf.Clamp(dst, 0f, total);
            int i = 0;
            while (i < distances.Count - 2 && distances[i + 1] <= dst)
            {
                i++;
            }
            float edge = distances[i + 1] - distances[i];
            f = edge > 0f ? Mathf.Clamp01((dst - distances[i]) / edge) : 0f;
            return i;
        }
    }

    /// <summary>Holds a Bezier path (in this object's local space) and the vertex path built from it.</summary>
    public class PathCreator : MonoBehaviour
    {
        [SerializeField] BezierPath m_BezierPath;
        [NonSerialized] VertexPath m_VertexPath;

        /// <summary>Raised when bezierPath is set, once the vertex path is rebuilt.</summary>
        public event Action pathUpdated;

        public BezierPath bezierPath
        {
            set
            {
                m_BezierPath = value;
                m_VertexPath = new VertexPath(value, transform);
                pathUpdated?.Invoke();
            }
        }

        /// <summary>Built on first use (a copy made by Instantiate builds its own).</summary>
        public VertexPath path
        {
            get
            {
                if (m_VertexPath == null)
                {
                    m_VertexPath = new VertexPath(m_BezierPath, transform);
                }
                return m_VertexPath;
            }
        }
    }
}
