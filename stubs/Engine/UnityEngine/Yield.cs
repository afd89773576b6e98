// Stand-in for Unity's yield instructions, Coroutine and AsyncOperation, as the frame loop waits on them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This stub has only isDone. Unity's AsyncOperation also has progress, priority,
        /// allowSceneActivation and a completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Component owner;
        internal readonly string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object m_wait;
        float m_resumeAt;

        internal Coroutine(Component owner, IEnumerator routine, string method)
        {
            this.owner = owner;
            this.method = method;
            if (routine == null)
            {
                done = true;
            }
            else
            {
                stack.Push(routine);
            }
        }

        internal void Wait(object instruction)
        {
            m_wait = instruction;
            if (instruction is WaitForSeconds w)
            {
                m_resumeAt = Time.time + w.m_Seconds;
            }
        }

        internal bool Ready()
        {
            if (done || owner.m_destroyed)
            {
                return false;
            }
            if (m_wait is WaitForSeconds)
            {
                return Time.time + 0.0001f >= m_resumeAt;
            }
            if (m_wait is WWW www)
            {
                return www.isDone;
            }
            if (m_wait is AsyncOperation op)
            {
                return op.isDone;
            }
            if (m_wait is Coroutine co)
            {
                return co.done;
            }
            return true;
        }
    }
}
