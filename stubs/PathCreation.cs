// A small working replacement of the PathCreation path library (namespace PathCreation), for running the
// game's scripts without Unity: a cubic Bezier path through anchor points with automatic control points,
// sampled into a vertex path that answers points, rotations and distances along it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    /// <summary>
    /// xyz keeps the points as given; xy flattens z to 0; xz flattens y to 0.
    /// </summary>
    public enum PathSpace
    {
        xyz,
        xy,
        xz
    }

    /// <summary>
    /// What a distance beyond the path's ends means: Loop wraps around, Reverse goes back and forth,
    /// Stop stays at the end.
    /// </summary>
    public enum EndOfPathInstruction
    {
        Loop,
        Reverse,
        Stop
    }

    /// <summary>
    /// A chain of cubic Bezier segments through anchor points, in the path's local space.
    /// points holds anchor, control, control, anchor, control, control, anchor ...; a closed path adds two
    /// controls after the last anchor and ends on the first.
    /// </summary>
    [Serializable]
    public class BezierPath
    {
        /// <summary>
        /// Control points are this fraction of the distance to the neighbouring anchor away from their anchor.
        /// </summary>
        const float autoControlLength = 1f / 3f;

        [SerializeField] List<Vector3> points = new List<Vector3>();
        [SerializeField] bool isClosed;
        [SerializeField] PathSpace space;

        /// <summary>
        /// Empty, for the engine's copy of a serialized path; use the other constructors.
        /// </summary>
        BezierPath()
        {
        }

        public BezierPath(IEnumerable<Vector3> points, bool isClosed = false, PathSpace space = PathSpace.xyz)
        {
            List<Vector3> anchors = new List<Vector3>(points);
            this.isClosed = isClosed;
            this.space = space;
            Build(anchors);
        }

        /// <summary>
        /// Anchors at the transforms' world positions.
        /// </summary>
        public BezierPath(Transform[] transforms, bool isClosed = false, PathSpace space = PathSpace.xyz)
        {
            List<Vector3> anchors = new List<Vector3>();
            foreach (Transform t in transforms)
            {
                anchors.Add(t.position);
            }
            this.isClosed = isClosed;
            this.space = space;
            Build(anchors);
        }

        public bool IsClosed
        {
            get { return isClosed; }
        }

        public PathSpace Space
        {
            get { return space; }
        }

        public int NumPoints
        {
            get { return points.Count; }
        }

        public int NumAnchorPoints
        {
            get { return isClosed ? points.Count / 3 : (points.Count + 2) / 3; }
        }

        public int NumSegments
        {
            get { return points.Count / 3; }
        }

        public Vector3 GetPoint(int i)
        {
            return points[i];
        }

        /// <summary>
        /// The four points of segment i: anchor, control, control, anchor.
        /// </summary>
        public Vector3[] GetPointsInSegment(int segmentIndex)
        {
            int i = segmentIndex * 3;
            return new Vector3[] { points[i], points[i + 1], points[i + 2], points[LoopIndex(i + 3)] };
        }

        int LoopIndex(int i)
        {
            return (i + points.Count) % points.Count;
        }

        void Build(List<Vector3> anchors)
        {
            for (int i = 0; i < anchors.Count; i++)
            {
                anchors[i] = Flatten(anchors[i]);
            }
            if (anchors.Count == 0)
            {
                throw new ArgumentException("A Bezier path needs at least one point.");
            }
            if (anchors.Count == 1)
            {
                anchors.Add(anchors[0]);
            }
            if (anchors.Count == 2)
            {
                // A closed path needs at least three anchors to enclose anything.
                isClosed = false;
            }

            int n = anchors.Count;
            points.Clear();
            int segments = isClosed ? n : n - 1;
            for (int s = 0; s < segments; s++)
            {
                Vector3 a = anchors[s];
                Vector3 b = anchors[(s + 1) % n];
                points.Add(a);
                points.Add(a + Tangent(anchors, s) * (Vector3.Distance(a, b) * autoControlLength));
                points.Add(b - Tangent(anchors, (s + 1) % n) * (Vector3.Distance(a, b) * autoControlLength));
            }
            if (!isClosed)
            {
                points.Add(anchors[n - 1]);
            }
        }

        /// <summary>
        /// Unit direction of the curve at anchor i: along the line from its previous to its next neighbour;
        /// at the ends of an open path, toward the single neighbour.
        /// </summary>
        Vector3 Tangent(List<Vector3> anchors, int i)
        {
            int n = anchors.Count;
            Vector3 anchor = anchors[i];
            bool hasPrev = isClosed || i > 0;
            bool hasNext = isClosed || i < n - 1;
            Vector3 dir = Vector3.zero;
            if (hasPrev)
            {
                Vector3 toPrev = anchors[(i - 1 + n) % n] - anchor;
                if (toPrev.magnitude > 0f)
                {
                    dir -= toPrev.normalized;
                }
            }
            if (hasNext)
            {
                Vector3 toNext = anchors[(i + 1) % n] - anchor;
                if (toNext.magnitude > 0f)
                {
                    dir += toNext.normalized;
                }
            }
            if (dir.magnitude < 1e-6f)
            {
                return Vector3.zero;
            }
            return dir.normalized;
        }

        Vector3 Flatten(Vector3 p)
        {
            if (space == PathSpace.xz)
            {
                return new Vector3(p.x, 0f, p.z);
            }
            if (space == PathSpace.xy)
            {
                return new Vector3(p.x, p.y, 0f);
            }
            return p;
        }

        /// <summary>
        /// Point of a cubic Bezier segment at t in [0, 1].
        /// </summary>
        public static Vector3 EvaluateCubic(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
        {
            float u = 1f - t;
            return u * u * u * a + 3f * u * u * t * b + 3f * u * t * t * c + t * t * t * d;
        }

        /// <summary>
        /// Derivative of a cubic Bezier segment at t in [0, 1].
        /// </summary>
        public static Vector3 EvaluateCubicDerivative(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
        {
            float u = 1f - t;
            return 3f * u * u * (b - a) + 6f * u * t * (c - b) + 3f * t * t * (d - c);
        }
    }

    /// <summary>
    /// A Bezier path sampled into vertices with cumulative distances. Vertices are kept in the path's local
    /// space; points and rotations are returned in world space through the owner's transform.
    /// </summary>
    public class VertexPath
    {
        /// <summary>
        /// Largest distance between two samples of the curve.
        /// </summary>
        const float sampleSpacing = 0.1f;
        const int minSamplesPerSegment = 8;

        readonly Transform transform;
        readonly bool isClosed;
        readonly PathSpace space;
        readonly List<Vector3> localPoints = new List<Vector3>();
        readonly List<Vector3> localTangents = new List<Vector3>();
        readonly List<float> cumulativeLengths = new List<float>();

        public VertexPath(BezierPath bezierPath, Transform transform)
        {
            this.transform = transform;
            isClosed = bezierPath.IsClosed;
            space = bezierPath.Space;

            for (int s = 0; s < bezierPath.NumSegments; s++)
            {
                Vector3[] p = bezierPath.GetPointsInSegment(s);
                float roughLength = Vector3.Distance(p[0], p[1]) + Vector3.Distance(p[1], p[2]) + Vector3.Distance(p[2], p[3]);
                int samples = Math.Max(minSamplesPerSegment, Mathf.CeilToInt(roughLength / sampleSpacing));
                // Each segment adds its start and its inner samples; the end of the path is added after the loop.
                for (int k = 0; k < samples; k++)
                {
                    float t = k / (float)samples;
                    AddVertex(BezierPath.EvaluateCubic(p[0], p[1], p[2], p[3], t), BezierPath.EvaluateCubicDerivative(p[0], p[1], p[2], p[3], t));
                }
            }
            // A Bezier path always has a segment, so the vertex path has at least two vertices.
            Vector3[] last = bezierPath.GetPointsInSegment(bezierPath.NumSegments - 1);
            AddVertex(last[3], BezierPath.EvaluateCubicDerivative(last[0], last[1], last[2], last[3], 1f));
            FillZeroTangents();
        }

        void AddVertex(Vector3 point, Vector3 derivative)
        {
            float cumulative = 0f;
            if (localPoints.Count > 0)
            {
                cumulative = cumulativeLengths[cumulativeLengths.Count - 1] + Vector3.Distance(localPoints[localPoints.Count - 1], point);
            }
            localPoints.Add(point);
            localTangents.Add(derivative.magnitude > 1e-6f ? derivative.normalized : Vector3.zero);
            cumulativeLengths.Add(cumulative);
        }

        /// <summary>
        /// Where the curve has no derivative (an anchor with coincident controls) the tangent is taken along
        /// the neighbouring vertices.
        /// </summary>
        void FillZeroTangents()
        {
            int n = localPoints.Count;
            for (int i = 0; i < n; i++)
            {
                if (localTangents[i] != Vector3.zero)
                {
                    continue;
                }
                Vector3 next = localPoints[Math.Min(i + 1, n - 1)];
                Vector3 prev = localPoints[Math.Max(i - 1, 0)];
                Vector3 dir = next - prev;
                localTangents[i] = dir.magnitude > 1e-6f ? dir.normalized : Vector3.forward;
            }
        }

        public bool IsClosedLoop
        {
            get { return isClosed; }
        }

        /// <summary>
        /// Length of the path along its vertices, in local units.
        /// </summary>
        public float length
        {
            get { return cumulativeLengths[cumulativeLengths.Count - 1]; }
        }

        public int NumPoints
        {
            get { return localPoints.Count; }
        }

        public Vector3 GetPoint(int index)
        {
            return ToWorldPoint(localPoints[index]);
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int i;
            float f;
            Locate(dst, endOfPathInstruction, out i, out f);
            return ToWorldPoint(Vector3.Lerp(localPoints[i], localPoints[i + 1], f));
        }

        public Vector3 GetDirectionAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int i;
            float f;
            Locate(dst, endOfPathInstruction, out i, out f);
            return ToWorldDirection(LocalTangent(i, f));
        }

        /// <summary>
        /// Facing along the path, with up toward the path's up (y for xyz and xz paths, -z for xy paths).
        /// </summary>
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int i;
            float f;
            Locate(dst, endOfPathInstruction, out i, out f);
            Vector3 tangent = LocalTangent(i, f);
            Vector3 up = space == PathSpace.xy ? Vector3.back : Vector3.up;
            if (Mathf.Abs(Vector3.Dot(tangent, up)) > 0.999f)
            {
                // Straight up or down: any up across the tangent will do.
                up = Vector3.forward;
            }
            Quaternion local = Quaternion.LookRotation(tangent, up);
            if (transform == null)
            {
                return local;
            }
            return transform.rotation * local;
        }

        /// <summary>
        /// Distance along the path of the point on it nearest to a world position.
        /// </summary>
        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            Vector3 p = transform == null ? worldPoint : transform.InverseTransformPoint(worldPoint);
            float bestDistance = float.MaxValue;
            float bestAlong = 0f;
            for (int i = 0; i < localPoints.Count - 1; i++)
            {
                Vector3 a = localPoints[i];
                Vector3 b = localPoints[i + 1];
                Vector3 ab = b - a;
                float sqr = Vector3.Dot(ab, ab);
                float t = sqr > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / sqr) : 0f;
                Vector3 closest = a + ab * t;
                float d = (p - closest).magnitude;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    bestAlong = Mathf.Lerp(cumulativeLengths[i], cumulativeLengths[i + 1], t);
                }
            }
            return bestAlong;
        }

        /// <summary>
        /// Finds the edge (vertex i to i + 1) and the fraction f along it at a distance, after applying the
        /// end-of-path instruction.
        /// </summary>
        void Locate(float dst, EndOfPathInstruction endOfPathInstruction, out int i, out float f)
        {
            float total = length;
            if (total <= 0f)
            {
                i = 0;
                f = 0f;
                return;
            }
            switch (endOfPathInstruction)
            {
                case EndOfPathInstruction.Loop:
                    dst = Mathf.Repeat(dst, total);
                    break;
                case EndOfPathInstruction.Reverse:
                    dst = Mathf.PingPong(dst, total);
                    break;
                default:
                    dst = Mathf.Clamp(dst, 0f, total);
                    break;
            }

            // Binary search for the last vertex whose cumulative length is not beyond dst.
            int lo = 0;
            int hi = cumulativeLengths.Count - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (cumulativeLengths[mid] <= dst)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            i = lo;
            float edge = cumulativeLengths[i + 1] - cumulativeLengths[i];
            f = edge > 0f ? Mathf.Clamp01((dst - cumulativeLengths[i]) / edge) : 0f;
        }

        Vector3 LocalTangent(int i, float f)
        {
            Vector3 t = Vector3.Lerp(localTangents[i], localTangents[i + 1], f);
            if (t.magnitude < 1e-6f)
            {
                t = localPoints[i + 1] - localPoints[i];
            }
            return t.magnitude < 1e-6f ? Vector3.forward : t.normalized;
        }

        Vector3 ToWorldPoint(Vector3 local)
        {
            return transform == null ? local : transform.TransformPoint(local);
        }

        Vector3 ToWorldDirection(Vector3 local)
        {
            return transform == null ? local : transform.TransformDirection(local);
        }
    }

    /// <summary>
    /// Holds a Bezier path (in this object's local space) and the vertex path built from it.
    /// </summary>
    public class PathCreator : MonoBehaviour
    {
        [SerializeField] BezierPath m_BezierPath;

        [NonSerialized] VertexPath m_VertexPath;

        /// <summary>
        /// Raised when bezierPath is set (the vertex path has been rebuilt by then).
        /// </summary>
        [field: NonSerialized] public event Action pathUpdated;

        /// <summary>
        /// The Bezier path; without one set, a default open path of three points in a curve near this
        /// object's origin.
        /// </summary>
        public BezierPath bezierPath
        {
            get
            {
                if (m_BezierPath == null)
                {
                    m_BezierPath = new BezierPath(new Vector3[] { new Vector3(-2f, 0f, 0f), new Vector3(0f, 0f, 2f), new Vector3(2f, 0f, 0f) }, false, PathSpace.xyz);
                    m_VertexPath = null;
                }
                return m_BezierPath;
            }
            set
            {
                m_BezierPath = value;
                m_VertexPath = null;
                TriggerPathUpdate();
            }
        }

        /// <summary>
        /// The vertex path of the current Bezier path, built on first use after a change.
        /// </summary>
        public VertexPath path
        {
            get
            {
                if (m_VertexPath == null)
                {
                    m_VertexPath = new VertexPath(bezierPath, transform);
                }
                return m_VertexPath;
            }
        }

        /// <summary>
        /// Rebuilds the vertex path and raises pathUpdated.
        /// </summary>
        public void TriggerPathUpdate()
        {
            m_VertexPath = new VertexPath(bezierPath, transform);
            if (pathUpdated != null)
            {
                pathUpdated();
            }
        }
    }
}
