/*
 * Moves a character along a NavMeshAgent path through a per-frame coroutine. Move, Stop, Pause and
 * Resume only set fields: moveState, pathStatus, destPosition and the motion flags.
 * CoroutineUpdateMove, started on each enable, turns those fields into agent calls once loading is
 * complete. A path request goes from Repathing to Pending to Complete, and when the agent no
 * longer has a path the character stops and can turn to a requested yaw. isMoving and isRun are
 * inherited, and CharacterBehaviour.Update writes them to the animator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AICharacterBehaviour : CharacterBehaviour
{
    public enum MoveState { Stop = 0, Move, Pause }
    /// <summary>
    /// Progress of the current path request; None means no request is active, and IsArrived counts
    /// that as arrived.
    /// </summary>
    protected enum PathStatus { None = 0, Repathing, Pending, Complete }

    public MoveState moveState { get; protected set; }
    protected Vector3 destPosition = Vector3.zero;
    protected NavMeshAgent navMeshAgent;
    protected PathStatus pathStatus;

    protected float destRotation;
    /// <summary>
    /// Set only by the three-argument Move; it tells the coroutine to turn to destRotation after
    /// arriving.
    /// </summary>
    protected bool isRotateAtDestination;


    public override void OnAwake()
    {
        base.OnAwake();

        navMeshAgent = GetComponent<NavMeshAgent>();
        // Without an agent, Move, Stop, Pause and Resume return at once, and the coroutine ends
        // after its first frame.
        if (navMeshAgent == null)
        {
            return;
        }

        navMeshAgent.enabled = false;
        moveState = MoveState.Stop;
    }

	public override void OnEnabled ()
    {
        base.OnEnabled();

        if (navMeshAgent != null)
        {
            navMeshAgent.enabled = false;
        }

        moveState = MoveState.Stop;
        pathStatus = PathStatus.None;
        // Resetting the target to the current position means a Move to where the character already
        // stands is ignored.
        destPosition = transform.position;
        destRotation = transform.eulerAngles.y;
        isRotateAtDestination = false;

        // Started by name on every enable; it waits one frame and then loops.
        StartCoroutine("CoroutineUpdateMove");
	}

    public override void OnDisabled()
    {
        base.OnDisabled();

        if (navMeshAgent != null)
        {
            navMeshAgent.enabled = false;
        }

        moveState = MoveState.Stop;
        pathStatus = PathStatus.None;
    }

    public override void OnReloadedMesh()
    {
        base.OnReloadedMesh();

        if (headTracer != null)
        {
            headTracer.enabled = true;
        }
    }

    public void Move(Vector3 position, float speed)
    {
        if (navMeshAgent == null || position == destPosition)
        {
            return;
        }

        // Speed below Mathf.Epsilon (zero or negative) means walkSpeed, positive infinity means
        // runSpeed, and anything else is used as given; with the defaults, Move(p, 0) walks at
        // 0.5.
        navMeshAgent.speed = speed < Mathf.Epsilon ? walkSpeed : speed == Mathf.Infinity ? runSpeed : speed;
        navMeshAgent.enabled = true;
        moveState = MoveState.Move;
        pathStatus = PathStatus.Repathing;
        destPosition = position;
        isRotateAtDestination = false;
        isMoving = true;
        // Run when speed passes the midpoint of walkSpeed and runSpeed: with 0.5 and 2.0 the cut
        // is 1.25, so 1.0 walks and 1.5 runs.
        isRun = (navMeshAgent.speed > ((runSpeed - walkSpeed) * 0.5f + walkSpeed)) ? true : false;
    }

    /// <summary>
    /// Same as the two-argument Move, but also records a yaw in degrees to turn to after arriving.
    /// </summary>
    public void Move(Vector3 position, float rotation, float speed)
    {
        if (navMeshAgent == null || position == destPosition)
        {
            return;
        }

        navMeshAgent.speed = speed < Mathf.Epsilon ? walkSpeed : speed == Mathf.Infinity ? runSpeed : speed;
        navMeshAgent.enabled = true;
        moveState = MoveState.Move;
        pathStatus = PathStatus.Repathing;
        destPosition = position;
        destRotation = rotation;
        isRotateAtDestination = true;
        isMoving = true;
        isRun = (navMeshAgent.speed > ((runSpeed - walkSpeed) * 0.5f + walkSpeed)) ? true : false;
    }

    public void Stop()
    {
        if (navMeshAgent == null)
        {
            return;
        }

        navMeshAgent.enabled = false;
        moveState = MoveState.Stop;
        // As on enable, so a later Move to the target it was heading for is not ignored.
        destPosition = transform.position;
        isMoving = false;
        isRun = false;
    }

    public void Pause()
    {
        // Pause and Resume act only while the agent is enabled, so they do nothing once the
        // character has stopped.
        if (navMeshAgent == null || !navMeshAgent.enabled)
        {
            return;
        }

        // Halts the agent without clearing its path, so Resume continues toward the same
        // destination.
        navMeshAgent.Stop();
        moveState = MoveState.Pause;
        isMoving = false;
        isRun = false;
    }

    public void Resume()
    {
        if (navMeshAgent == null || !navMeshAgent.enabled)
        {
            return;
        }

        navMeshAgent.Resume();
        moveState = MoveState.Move;
        isMoving = true;
        isRun = (navMeshAgent.speed > ((runSpeed - walkSpeed) * 0.5f + walkSpeed)) ? true : false;
    }
    
    IEnumerator CoroutineUpdateMove()
    {
        yield return null;

        if (navMeshAgent == null)
        {
            yield break;
        }

        while (true)
        {
            // Every state waits while loading, so a Move issued then starts only after loading
            // completes.
            if (GameManager.isLoadingComplete == false)
            {
                yield return null;
                continue;
            }

            if (moveState == MoveState.Stop)
            {
                navMeshAgent.enabled = false;
                isMoving = false;
                isRun = false;
            }
            else if (moveState == MoveState.Move)
            {
                if (pathStatus == PathStatus.None)
                {
                }
                else if (pathStatus == PathStatus.Repathing)
                {
                    navMeshAgent.SetDestination(destPosition);
                    pathStatus = PathStatus.Pending;
                }
                else if (pathStatus == PathStatus.Pending)
                {
                    if (navMeshAgent.pathPending == false)
                    {
                        // A partial or invalid path goes back to Repathing, so the request is
                        // retried on the next frame until a complete path is found.
                        pathStatus = (navMeshAgent.pathStatus == NavMeshPathStatus.PathComplete) ? PathStatus.Complete : PathStatus.Repathing;
                    }
                }
                else if (pathStatus == PathStatus.Complete)
                {
                    if (navMeshAgent.hasPath == false)
                    {
                        moveState = MoveState.Stop;
                        pathStatus = PathStatus.None;
                        isMoving = false;
                        isRun = false;

                        navMeshAgent.Stop();
                        navMeshAgent.enabled = false;

                        // The turn runs inside this coroutine, so a new Move or Stop is not
                        // processed until it ends.
                        if (isRotateAtDestination)
                        {
                            float time = 0.0f;
                            Quaternion start = transform.rotation;
                            Quaternion end = Quaternion.Euler(0, destRotation, 0);

                            // Counting the first frame's delta up front, the turn lasts about half
                            // a second: at 60 frames per second that is roughly 30 frames, each
                            // moving another 1/30 of the way.
                            time += Time.deltaTime;

                            while (time < 0.5f)
                            {
                                transform.rotation = Quaternion.Lerp(start, end, Mathf.Min(time / 0.5f, 1.0f));

                                yield return null;

                                time += Time.deltaTime;
                            }

                            // The loop stops a frame short of the yaw, so the turn ends on it here.
                            transform.rotation = end;
                        }
                    }
                }
            }
            else if (moveState == MoveState.Pause)
            {
                isMoving = false;
                isRun = false;
            }

            yield return null;
        }
    }

    public bool IsArrived()
    {
        return IsArrived(navMeshAgent.stoppingDistance);
    }

    public bool IsArrived(float distance)
    {
        // A path still being requested or computed never counts as arrived.
        if (moveState == MoveState.Stop)
        {
            return true;
        }
        else if (pathStatus == PathStatus.None)
        {
            return true;
        }
        else if (pathStatus == PathStatus.Complete && navMeshAgent.remainingDistance < distance)
        {
            return true;
        }
        
        return false;
    }

    public override void OnCinemaEvent(bool enable)
    {
        // Update in CharacterBehaviour skips the animator update in cinema state, so the flags are
        // written to the animator directly here.
        if (enable && animator != null && gameObject.activeInHierarchy)
        {
            isMoving = false;
            isRun = false;
            animator.SetBool("isMoving", false);
            animator.SetBool("isRun", false);
        }
    }
}
