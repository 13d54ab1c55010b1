// Stand-in for the Unity engine's coroutines and yield instructions: written from what src/ calls.
// A coroutine runs at once up to its first yield, then resumes in the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            // Progress jumps from 0 straight to 1 when the operation is done, unlike Unity, which
            // reports the values in between while it runs.
            get { return isDone ? 1f : 0f; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        // What the coroutine waits for before its next step.
        internal int resumeFrame;
        internal float resumeTime = -1f;
        internal bool atEndOfFrame;
        internal Coroutine waitFor;
        internal AsyncOperation waitOperation;

        internal bool Ready(bool endOfFrame)
        {
            if (atEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (waitFor != null)
            {
                return waitFor.done;
            }
            if (waitOperation != null)
            {
                return waitOperation.isDone;
            }
            if (resumeTime >= 0f)
            {
                return Time.time >= resumeTime - 0.00001f;
            }
            return Time.frameCount >= resumeFrame;
        }

        internal void Step()
        {
            waitFor = null;
            waitOperation = null;
            resumeTime = -1f;
            atEndOfFrame = false;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            object current = routine.Current;
            resumeFrame = Time.frameCount + 1;
            if (current is WaitForSeconds)
            {
                resumeTime = Time.time + ((WaitForSeconds)current).seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                atEndOfFrame = true;
            }
            else if (current is Coroutine)
            {
                waitFor = (Coroutine)current;
            }
            else if (current is AsyncOperation)
            {
                waitOperation = (AsyncOperation)current;
            }
            else if (current is IEnumerator)
            {
                waitFor = Coroutines.Start(owner, (IEnumerator)current, null);
            }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            c.Step();
            if (c.done)
            {
                running.Remove(c);
            }
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == (object)owner && match(c))
                {
                    c.done = true;
                    running.Remove(c);
                }
            }
        }

        internal static void StopAll(GameObject go)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner.gameObject == (object)go)
                {
                    c.done = true;
                    running.Remove(c);
                }
            }
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || !c.Ready(endOfFrame))
                {
                    continue;
                }
                c.Step();
                if (c.done)
                {
                    running.Remove(c);
                }
            }
        }
    }
}
