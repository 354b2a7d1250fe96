// Stand-in for the Simple Waypoint System asset (namespace SWS): a path of waypoints and a mover
// that walks its transform along them, raising its waypoint event at each one it reaches.
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        /// <summary>The index of the waypoint last reached.</summary>
        public int currentPoint;
        public float speed = 5f;
        public UnityEvent waypointEvent = new UnityEvent();
        int nextPoint;
        bool moving;
        float pausedUntil;

        public void StartMove()
        {
            currentPoint = nextPoint = 0;
            moving = pathContainer != null && pathContainer.waypoints.Length > 0;
        }
        public void Stop() { moving = false; }
        public void Pause(float seconds) { pausedUntil = Time.time + seconds; }

        void Update()
        {
            if (!moving || Time.time < pausedUntil) return;
            Vector3 target = pathContainer.waypoints[nextPoint].position;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            if (transform.position == target)
            {
                currentPoint = nextPoint;
                if (nextPoint < pathContainer.waypoints.Length - 1) nextPoint++;
                else moving = false;
                waypointEvent.Invoke();
            }
        }
    }
}
