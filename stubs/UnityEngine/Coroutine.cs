// Stand-in for the Unity engine's coroutines: Coroutine, YieldInstruction, WaitForSeconds and
// AsyncOperation, resumed by the frame loop in Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity's AsyncOperation, this stub has no isDone, progress or completed; only the
        /// frame loop reads its task.
        /// </summary>
        internal Task task;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastFrame;
        double resumeAt;
        Coroutine waitFor;
        AsyncOperation operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (waitFor != null)
            {
                return waitFor.done;
            }
            if (operation != null)
            {
                // A web request takes one whole frame and ends in the next, so runs are repeatable.
                if (Engine.frame < lastFrame + 2)
                {
                    return false;
                }
                // Unity polls an operation each frame without blocking, but once two frames have
                // passed this stub blocks the frame loop on the task for up to 60 seconds.
                operation.task?.Wait(TimeSpan.FromSeconds(60));
                return true;
            }
            return Engine.time + 1e-6 >= resumeAt;
        }

        internal void Advance()
        {
            lastFrame = Engine.frame;
            waitFor = null;
            operation = null;
            resumeAt = 0;
            while (!done && !owner.isDestroyed)
            {
                IEnumerator top = stack.Peek();
                bool moved = false;
                bool failed = true;
                Engine.Run(() =>
                {
                    moved = top.MoveNext();
                    failed = false;
                });
                if (failed)
                {
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                {
                    resumeAt = Engine.time + wait.seconds;
                }
                else if (current is Coroutine other)
                {
                    waitFor = other;
                }
                else if (current is AsyncOperation op)
                {
                    operation = op;
                }
                return;
            }
        }
    }
}
