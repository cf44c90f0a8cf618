// Stand-in for the Simple Waypoint System asset (SWS): a path is the ordered children of a
// PathManager; navMove walks its object's NavMeshAgent along them from startPoint.
using System.Collections;
using System.Linq;
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints { get { return transform.Cast<Transform>().ToArray(); } }
    }

    public class navMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public bool onStart;
        public bool moveToPath = true;
        public int startPoint;
        public int currentPoint { get; private set; }
        NavMeshAgent agent;
        Coroutine moving;

        void Start()
        {
            if (onStart) StartMove();
        }

        public void StartMove()
        {
            if (pathContainer == null)
            {
                Debug.LogWarning(name + " has no path! Please set Path Container.");
                return;
            }
            Stop();
            agent = GetComponent<NavMeshAgent>();
            agent.Resume();
            currentPoint = startPoint;
            if (!moveToPath) agent.Warp(pathContainer.waypoints[currentPoint++].position);
            moving = StartCoroutine(NextWaypoint());
        }

        IEnumerator NextWaypoint()
        {
            Transform[] points = pathContainer.waypoints;
            while (currentPoint < points.Length)
            {
                if (!agent.SetDestination(points[currentPoint].position)) yield break;
                while (agent.hasPath) yield return null;
                currentPoint++;
            }
        }

        public void Stop()
        {
            if (moving != null) StopCoroutine(moving);
            moving = null;
            if (agent != null) agent.ResetPath();
        }

        /// <summary>
        /// The seconds argument is ignored in this stub, so the agent stays stopped until Resume is
        /// called; the real SWS navMove resumes the movement by itself after a positive time.
        /// </summary>
        public void Pause(float seconds = 0f)
        {
            if (agent == null) return;
            agent.Stop();
        }

        public void Resume()
        {
            if (agent != null) agent.Resume();
        }
    }
}
