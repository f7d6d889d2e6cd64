/*
 * Routes one event through a node and its ancestors. The constructor climbs from the target
 * through ParentNode links and keeps only nodes whose FireListeners accepts the context, so the
 * stored path runs target first and root last. CanDispatch runs a capture pass over that path
 * reversed, then a bubble pass over it as stored, as the direction allows. When a listener calls
 * StopPropagation, the pass ends after that listener returns and CanDispatch returns false.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Events;

internal class EventRouter
{
    #region Fields

    private readonly List<DomNode> path;
    private readonly DomNode target;
    private readonly DispatchContext context;
    private readonly EventExecutionDirection direction;
    /// <summary>
    /// Set by StopPropagation and never cleared, so a stop during capture also prevents the bubble
    /// pass.
    /// </summary>
    private bool propagationStopped;
    private bool immediatePropagationStopped;

    #endregion

    #region Constructors

    public EventRouter(DomNode target, DispatchContext context, EventExecutionDirection direction)
    {
        if (target == null)
            throw new ArgumentNullException("propagationPath");
        if (context == null)
            throw new ArgumentNullException("pdfEvent");

        this.path = new List<DomNode>();
        this.target = target;
        this.context = context;
        this.direction = direction;

        // The path is built once here, so later changes to the tree do not alter it.
        this.BuildPath();
    }
    #endregion

    #region Methods

    public void StopPropagation()
    {
        this.propagationStopped = true;
    }

    public void StopImmediatePropagation()
    {
        this.immediatePropagationStopped = true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsImmediatePropagationStopped()
    {
        return this.immediatePropagationStopped;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsPropagationStopped()
    {
        return this.propagationStopped;
    }

    public bool CanDispatch()
    {
        if (EventExecutionDirection.Both == this.direction || EventExecutionDirection.CaptureOnly == this.direction)
        {
            if (!this.Dispatch(EventExecutionDirection.CaptureOnly))
                return false;
        }
        if (EventExecutionDirection.Both == this.direction || EventExecutionDirection.BubbleOnly == this.direction)
            return this.Dispatch(EventExecutionDirection.BubbleOnly);
        return true;
    }

    private bool Dispatch(EventExecutionDirection phase)
    {
        List<DomNode> list;
        if (phase != EventExecutionDirection.CaptureOnly)
        {
            list = this.path;
        }
        else
        {
            // A reversed copy leaves the stored target-first order intact for bubbling; for
            // example, the path [target, parent, root] is visited as root, parent, target.
            list = new List<DomNode>(this.path);
            list.Reverse();
        }
        foreach (DomNode current in list)
        {
            ICollection<spr᷁> collection = current.CollectListeners(this.context, phase);
            if (collection.Count > 0)
            {
                // The node goes to the context only when it has listeners for this phase, and
                // before any of them run.
                this.context.ᜁ(current);
            }
            foreach (spr᷁ listener in collection)
            {
                if (!this.HandleEvent(listener))
                {
                    // Returning false skips the remaining listeners of this node and every later
                    // node.
                    return false;
                }
            }
        }
        return true;
    }

    public bool HandleEvent(spr᷁ listener)
    {
        listener.ᜀ(this.context);
        // The flag is read after the listener runs, so the listener that stops propagation still
        // finishes.
        return !this.propagationStopped;
    }

    private void BuildPath()
    {
        DomNode next = this.target;
        while (next != null)
        {
            this.AddToPath(next);
            next = next.ParentNode();
        }
    }

    private void AddToPath(DomNode node)
    {
        if (node.FireListeners(this.context))
        {
            this.path.Add(node);
        }
    }

    #endregion
}
