// Stand-in for the Unity engine's nav mesh: written from what src/ calls. The nav mesh is a flat
// world with no holes: every point lies on it, and a path is the straight line to the destination,
// found at once.
using System;

namespace UnityEngine
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// Every point is on the mesh, so the nearest one is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return maxDistance >= 0f;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public enum NavMeshPathStatus
    {
        PathComplete = 0
    }

    /// Walks its transform straight to the destination at its speed in its own Update, facing the
    /// way it walks, and drops the path on arriving within stoppingDistance. Disabling it drops the
    /// path and the stop. As in Unity, an agent that is not active and enabled logs an error when
    /// asked to set a destination, stop, resume or tell its remaining distance.
    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;

        [NonSerialized] Vector3 destination;
        [NonSerialized] bool pathHeld;
        [NonSerialized] bool stopped;
        [NonSerialized] Vector3 lastVelocity;

        public bool pathPending
        {
            get { return false; }
        }

        public NavMeshPathStatus pathStatus
        {
            get { return NavMeshPathStatus.PathComplete; }
        }

        public bool hasPath
        {
            get { return pathHeld; }
        }

        public Vector3 velocity
        {
            get { return lastVelocity; }
        }

        public float remainingDistance
        {
            get { return Active("GetRemainingDistance") && pathHeld ? Vector3.Distance(transform.position, destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Active("SetDestination"))
            {
                return false;
            }
            destination = target;
            pathHeld = true;
            return true;
        }

        public void Stop()
        {
            if (Active("Stop"))
            {
                stopped = true;
                lastVelocity = Vector3.zero;
            }
        }

        public void Resume()
        {
            if (Active("Resume"))
            {
                stopped = false;
            }
        }

        bool Active(string what)
        {
            if (isActiveAndEnabled)
            {
                return true;
            }
            Debug.LogError("\"" + what + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        void Update()
        {
            lastVelocity = Vector3.zero;
            if (!pathHeld || stopped)
            {
                return;
            }
            Vector3 to = destination - transform.position;
            float distance = to.magnitude;
            if (distance > stoppingDistance)
            {
                Vector3 step = to.normalized * Math.Min(speed * Time.deltaTime, distance);
                transform.position += step;
                if (Time.deltaTime > 0f)
                {
                    lastVelocity = step * (1f / Time.deltaTime);
                }
                Vector3 flat = new Vector3(step.x, 0f, step.z);
                if (flat.sqrMagnitude > 1e-10f)
                {
                    transform.rotation = Quaternion.LookRotation(flat);
                }
            }
            if (Vector3.Distance(transform.position, destination) <= stoppingDistance + 1e-4f)
            {
                pathHeld = false;
            }
        }

        void OnDisable()
        {
            pathHeld = false;
            stopped = false;
            lastVelocity = Vector3.zero;
        }
    }
}
