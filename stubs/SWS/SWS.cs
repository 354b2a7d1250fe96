// Stand-in for the Simple Waypoint System asset (namespace SWS): a path of waypoints and a mover
// that walks its transform along them.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public int currentPoint;
        public float speed = 5f;
        bool moving;
        float pausedUntil;

        public void StartMove()
        {
            currentPoint = 0;
            moving = pathContainer != null && pathContainer.waypoints.Length > 0;
        }
        public void Stop() { moving = false; }
        public void Pause(float seconds) { pausedUntil = Time.time + seconds; }

        void Update()
        {
            if (!moving || Time.time < pausedUntil) return;
            Vector3 target = pathContainer.waypoints[currentPoint].position;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            if (transform.position == target)
            {
                if (currentPoint < pathContainer.waypoints.Length - 1) currentPoint++;
                else moving = false;
            }
        }
    }
}
