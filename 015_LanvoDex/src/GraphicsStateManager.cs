/*
 * Keeps a stack of GraphicsStateTracker entries over one canvas, with a base tracker returned as
 * the current state when the stack is empty. PushState adds a tracker, and UnwindTo pops back to a
 * chosen one, restoring each popped entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Render.Graphics;

class GraphicsStateManager
{
    public GraphicsStateManager(PdfGraphicsCanvas page)
    {
        m_BaseTransform = new GraphicsStateTracker(page);
    }

    public int Depth
    {
        get
        {
            return stateStack.Count;
        }
    }

    public void PushState(GraphicsStateTracker layoutTransform)
    {
        stateStack.Push(layoutTransform);
        layoutTransform.Initialize();
    }
    /// <summary>
    /// Pops and restores entries from the top down to the target, inclusive, and returns how many
    /// were popped; for a stack A, B, C with C on top, unwinding to A returns 3. A target that is
    /// not on the stack, or is already finished, throws.
    /// </summary>
    public int UnwindTo(GraphicsStateTracker layoutTransform)
    {
        if (!stateStack.Contains(layoutTransform))
        {
            throw new ArgumentException(MessageResource.StackIsNotContains, "layoutTransform");
        }
        if (layoutTransform.isFinished)
        {
            throw new ArgumentException(MessageResource.StackIsNotContains, "layoutTransform");
        }

        int count = 1;
        GraphicsStateTracker top = stateStack.Pop();
        top.Restore();
        while (top != layoutTransform)
        {
            count++;
            layoutTransform.isFinished = true;
            top = stateStack.Pop();
            top.Restore();
        }
        layoutTransform.isFinished = true;
        return count;
    }
    public GraphicsStateTracker CurrentState
    {
        get
        {
            return (stateStack.Count == 0) ? m_BaseTransform : stateStack.Peek();
        }
    }

    GraphicsStateTracker m_BaseTransform;

    internal Stack<GraphicsStateTracker> stateStack = new Stack<GraphicsStateTracker>();
}
