// Stand-in for the Simple Waypoint System's splineMove: moves its object from waypoint to waypoint
// at a fixed speed, facing the way it goes, with pause, resume and stop, and raises the event
// the scene set for each waypoint it reaches.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];
        public float speed = 5;
        public bool loop;
        public List<UnityEvent> events = new List<UnityEvent>();

        bool moving, paused;
        int next;
        float resumeAt;

        public void StartMove()
        {
            if (waypoints.Length == 0) return;
            transform.position = waypoints[0].position;
            next = 1;
            moving = true;
            paused = false;
            Reached(0);
        }

        void Reached(int waypoint)
        {
            if (waypoint < events.Count) events[waypoint]?.Invoke();
        }

        public void Pause() => Pause(0);

        // A pause of zero seconds lasts until Resume.
        public void Pause(float seconds)
        {
            paused = true;
            resumeAt = seconds > 0 ? Time.time + seconds : float.MaxValue;
        }

        public void Resume() => paused = false;

        public void Stop()
        {
            moving = false;
            paused = false;
        }

        void Update()
        {
            if (paused && Time.time >= resumeAt) paused = false;
            if (!moving || paused) return;
            if (next >= waypoints.Length)
            {
                if (!loop) { moving = false; return; }
                next = 0;
            }
            Vector3 target = waypoints[next].position;
            Vector3 to = target - transform.position;
            float step = speed * Time.deltaTime;
            if (to.magnitude > 1e-4f) transform.rotation = Quaternion.LookRotation(to);
            if (to.magnitude <= step)
            {
                transform.position = target;
                Reached(next++);
            }
            else transform.position += to.normalized * step;
        }
    }
}
