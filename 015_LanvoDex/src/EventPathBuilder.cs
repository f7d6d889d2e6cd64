/*
 * Dispatches one DOM event along a path of nodes fixed at construction: the target, then each
 * ancestor up to the root, keeping only nodes with a listener for the event. Depending on the
 * requested direction, ShouldInvokeListeners runs a capture pass from the root down and then a
 * bubble pass from the target up. Dispatch ends at the first listener after which StopPropagation
 * has been called.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom.Events;

internal class EventPathBuilder
{
    private readonly List<DomNode2> path;
    private readonly DomNode2 target;
    private readonly DomEventArgs eventArgs;
    private readonly EventExecutionDirection direction;
    private bool propagationStopped;
    private bool immediateStopped;

    public EventPathBuilder(DomNode2 target, DomEventArgs eventArgs, EventExecutionDirection direction)
    {
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        if (eventArgs == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        this.path = new List<DomNode2>();
        this.target = target;
        this.eventArgs = eventArgs;
        this.direction = direction;
        // The path is captured once here, so later changes to the tree or to which nodes have
        // listeners are not seen by this dispatch.
        this.BuildPath();
    }

    public void StopPropagation()
    {
        this.propagationStopped = true;
    }

    public void StopImmediatePropagation()
    {
        this.immediateStopped = true;
    }

    public bool ImmediateStopped
    {
        get { return this.immediateStopped; }
    }

    public bool PropagationStopped
    {
        get { return this.propagationStopped; }
    }

    public bool ShouldInvokeListeners()
    {
        if (this.direction == EventExecutionDirection.Both || this.direction == EventExecutionDirection.CaptureOnly)
        {
            // A stop during capture returns false at once, so the bubble pass never runs.
            if (!this.InvokeListeners(EventExecutionDirection.CaptureOnly))
            {
                return false;
            }
        }
        if (this.direction == EventExecutionDirection.Both || this.direction == EventExecutionDirection.BubbleOnly)
        {
            return this.InvokeListeners(EventExecutionDirection.BubbleOnly);
        }
        return true;
    }

    private bool InvokeListeners(EventExecutionDirection phase)
    {
        List<DomNode2> nodes;
        if (phase == EventExecutionDirection.CaptureOnly)
        {
            // Capture walks from the outermost ancestor down to the target, so it uses a reversed
            // copy and leaves the stored path in bubble order.
            nodes = new List<DomNode2>(this.path);
            nodes.Reverse();
        }
        else
        {
            nodes = this.path;
        }

        foreach (DomNode2 node in nodes)
        {
            ICollection<IEventListener> listeners = node.GetListeners((DomEvent)this.eventArgs, phase);
            // Before a node's listeners run, the event target is moved to that node; nodes with no
            // listeners for this phase leave the target unchanged.
            if (listeners.Count > 0)
            {
                this.eventArgs.SetTarget((DispatchedNode)node);
            }
            foreach (IEventListener listener in listeners)
            {
                if (!this.DispatchTo(listener))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool DispatchTo(IEventListener listener)
    {
        listener.HandleEvent(this.eventArgs);
        // Once StopPropagation has been called, this returns false and the caller abandons every
        // remaining listener, including others on the same node.
        return !this.propagationStopped;
    }

    private void BuildPath()
    {
        this.AddIfListening(this.target);
        DomNode2 node = this.target.GetParentNode();
        while (node != null)
        {
            this.AddIfListening(node);
            node = node.GetParentNode();
        }
    }

    private void AddIfListening(DomNode2 node)
    {
        if (node.HasListener((DomEvent)this.eventArgs))
        {
            this.path.Add(node);
        }
    }
}
