// Stand-in for the A* pathfinding plug-in's Seeker, Path and OnPathDelegate (namespace Pathfinding). There
// is no navigation graph: a path is the straight line from start to end (vectorPath holds the two points,
// waypoint 0 being the start), computed and handed to the callback at once, so a seeker is never busy.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    public class Seeker : MonoBehaviour
    {
        public bool IsDone()
        {
            return true;
        }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path();
            path.vectorPath.Add(start);
            path.vectorPath.Add(end);
            if (callback != null) callback(path);
            return path;
        }
    }
}
