using UnityEngine;

namespace PathCreation.Examples
{
    // Generates a path at runtime, based on supplied points. Note that this is done here for demonstration purposes but
    // in most situations would be done in the editor and saved as an asset in order to avoid unnecessary runtime operations.
    [RequireComponent(typeof(PathCreator))]
    public class GeneratePathExample : MonoBehaviour
    {
        public Transform[] waypoints;
        public bool closedLoop = true;

        void Start()
        {
            // With no waypoints, the PathCreator keeps whatever path it already had.
            if (waypoints.Length > 0)
            {
                // PathSpace.xz keeps the path flat on the horizontal plane; closedLoop joins the
                // last waypoint back to the first.
                var path = new BezierPath(waypoints, closedLoop, PathSpace.xz);
                GetComponent<PathCreator>().bezierPath = path;
            }
        }
    }
}
