// Stand-in for Unity's Coroutine and yield instructions (engine not available here): the coroutine scheduler driven by Engine.Frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each coroutine keeps a stack of iterators and the kind of wait it last yielded. Engine.Frame
    /// calls Resume after each fixed step, after Update and at the end of the frame. The frame
    /// stored at each yield keeps a null or WaitForSeconds wait from resuming before the next
    /// frame.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int NextFrame = 0, Seconds = 1, EndOfFrame = 2, FixedStep = 3, Nested = 4;
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        MonoBehaviour owner;
        string name;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Coroutine waiter;
        int wait, frame;
        double until;
        bool done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.dying || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, name = name };
            c.stack.Push(routine);
            all.Add(c);
            owner.routines.Add(c);
            c.Step();
            return c;
        }

        // Runs until the next yield; a yielded IEnumerator runs nested, a yielded Coroutine resumes this one when it ends.
        void Step()
        {
            while (!done)
            {
                IEnumerator e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (System.Exception ex) { Engine.Fail(ex); Finish(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                Coroutine sub = y as Coroutine;
                if (sub != null && sub.done) continue;
                frame = Time.frameCount;
                if (sub != null) { wait = Nested; sub.waiter = this; }
                else if (y is WaitForSeconds w) { wait = Seconds; until = Time.t + w.seconds; }
                else wait = y is WaitForEndOfFrame ? EndOfFrame : y is WaitForFixedUpdate ? FixedStep : NextFrame;
                return;
            }
        }

        void Finish()
        {
            End();
            Coroutine w = waiter;
            waiter = null;
            if (w != null && !w.done) w.Step();
        }

        void End()
        {
            done = true;
            all.Remove(this);
            owner.routines.Remove(this);
        }

        internal static void Resume(int kind)
        {
            foreach (Coroutine c in all.ToArray())
                if (!c.done && (c.wait == kind || kind == NextFrame && c.wait == Seconds)
                    && (kind == EndOfFrame || kind == FixedStep || c.frame < Time.frameCount && (c.wait == NextFrame || Time.t + 1e-6 >= c.until)))
                    c.Step();
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in owner.routines.ToArray()) if (name == null || c.name == name) c.End();
        }
    }
}
