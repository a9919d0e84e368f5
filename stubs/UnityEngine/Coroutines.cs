// Stand-in for Unity's coroutines of MonoBehaviour.StartCoroutine: yield null (next frame), WaitForEndOfFrame
// and nested IEnumerators. A coroutine stops with its object (destroyed or inactive).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public sealed class WaitForEndOfFrame
    {
    }
}

namespace UnityStandIn
{
    internal sealed class Routine
    {
        internal static readonly List<Routine> all = new List<Routine>();
        internal MonoBehaviour owner;
        internal IEnumerator root;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private bool endOfFrame;
        private int frame;

        internal static void Start(MonoBehaviour _owner, IEnumerator _routine)
        {
            Routine r = new Routine { owner = _owner, root = _routine };
            r.stack.Push(_routine);
            all.Add(r);
            r.Step();
        }

        // Resumes the coroutines waiting for this point of the frame.
        internal static void Resume(bool _endOfFrame)
        {
            foreach (Routine r in all.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                {
                    all.Remove(r);
                }
                else if (r.endOfFrame == _endOfFrame && (_endOfFrame || r.frame < Time.frameCount) && all.Contains(r))
                {
                    r.Step();
                }
            }
        }

        private void Step()
        {
            try
            {
                while (stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    // Any yielded value other than an IEnumerator or WaitForEndOfFrame waits just
                    // one frame here, whereas Unity honours its other yield instructions, such as
                    // WaitForSeconds, by their own rules.
                    endOfFrame = top.Current is WaitForEndOfFrame;
                    frame = Time.frameCount;
                    return;
                }
            }
            catch (Exception e)
            {
                Engine.Log(e);
            }
            all.Remove(this);
        }
    }
}
