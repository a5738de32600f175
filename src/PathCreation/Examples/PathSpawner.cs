/*
 * At start, creates one path and one follower per spawn point, links the follower to its path, and
 * parents the path under the spawn point.
 */
using UnityEngine;

namespace PathCreation.Examples
{
    public class PathSpawner : MonoBehaviour
    {
        public PathCreator pathPrefab;
        public PathFollower followerPrefab;
        public Transform[] spawnPoints;


        void Start()
        {
            foreach (Transform spawnPoint in spawnPoints)
            {
                PathCreator spawnedPath = Instantiate(pathPrefab, spawnPoint.position, spawnPoint.rotation);

                PathFollower spawnedFollower = Instantiate(followerPrefab);
                spawnedFollower.pathCreator = spawnedPath;

                // Only the path is parented; the follower stays unparented.
                spawnedPath.transform.parent = spawnPoint;
            }
        }
    }
}
