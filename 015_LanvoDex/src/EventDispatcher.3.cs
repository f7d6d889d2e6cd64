/*
 * Runs an event's listeners along the path from a start node up through its ancestors. The
 * constructor collects the nodes on that path that have listeners for the dispatch context, once.
 * Dispatch then walks that list root-first for capture and start-node-first for bubbling, setting
 * the context's current target before each node's listeners run. A listener can call
 * StopImmediatePropagation on this instance, and that makes the walk return false at once.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Events;

internal class EventDispatcher
{
    /// <summary>
    /// Nodes with listeners, ordered from the start node up to the root. The constructor fills it
    /// once and each phase reads it.
    /// </summary>
    private readonly List<DomNode> _taskList;

    private readonly DomNode _currentNode;

    private readonly DispatchContext _executionContext;

    private readonly EventExecutionDirection _executionDirection;

    private bool _propagationStopped;
    
    /// <summary>
    /// Checked after every listener call. Once it is set, Execute stops and Dispatch returns false.
    /// </summary>
    private bool _immediateShuttingDown;
    
    public EventDispatcher(DomNode node, DispatchContext context, EventExecutionDirection direction)
    {
        if (node == null)
        {
            throw new ArgumentNullException(nameof(node));
        }

        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        this._taskList = new List<DomNode>();
        this._currentNode = node;
        this._executionContext = context;
        this._executionDirection = direction;

        // The path is fixed here, so a node that had no listeners at this point is never visited
        // by this instance.
        this.PopulateNodes();
    }

    /// <summary>
    /// Stops the propagation of the event
    /// </summary>
    public void StopPropagation()
    {
        this._propagationStopped = true;
    }


    /// <summary>
    /// Stops the current and further propagation of the event
    /// </summary>
    public void StopImmediatePropagation()
    {
        this._immediateShuttingDown = true;
    }

    /// <summary>
    /// Returns true if <see cref="StopImmediatePropagation"/> has been invoked.
    /// </summary>
    public bool IsImmediatePropagationStopped
    {
        get { return this._immediateShuttingDown; }
    }

    /// <summary>
    /// Returns true if <see cref="StopPropagation"/> has been invoked
    /// </summary>
    public bool IsPropagationStopped
    {
        get { return this._propagationStopped; }
    }

    /// <summary>
    /// Starts the execution of the event
    /// </summary>
    /// <returns>False if the execution of the event has been interrupted</returns>
    public bool Dispatch()
    {
        switch (this._executionDirection)
        {
            case EventExecutionDirection.Both:
            {
                // Bubbling runs only if capture finished without an immediate stop.
                if (!this.Execute(EventExecutionDirection.CaptureOnly))
                {
                    return false;
                }

                return this.Execute(EventExecutionDirection.BubbleOnly);
            }
            case EventExecutionDirection.CaptureOnly:
            {
                return this.Execute(EventExecutionDirection.CaptureOnly);
            }
            case EventExecutionDirection.BubbleOnly:
            {
                return this.Execute(EventExecutionDirection.BubbleOnly);
            }
        }

        // Reached only for a direction value not named above. Nothing runs, and the result counts
        // as uninterrupted.
        return true;
    }

    private bool Execute(EventExecutionDirection direction)
    {
        var nodes = this._taskList;
        ICollection<IEventListener> targets;
        if (direction == EventExecutionDirection.CaptureOnly)
        {
            // Capture works on a reversed copy so it runs root-first, and _taskList keeps its
            // start-first order for bubbling. For example, with start node C under B under root A
            // and listeners on C and A, the list is [C, A], so capture visits A then C and
            // bubbling visits C then A.
            nodes = new List<DomNode>(this._taskList);
            nodes.Reverse();
        }

        foreach (var node in nodes)
        {
            targets = node.GetEventTargets(this._executionContext, direction);
            // The current target moves only to nodes that returned listeners for this phase.
            if (targets.Count > 0)
            {
                this._executionContext.SetCurrentTarget(node);
            }

            foreach (var target in targets)
            {
                if (!this.InvokeHandler(target))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Executes the listener and returns false if the execution has been interrupted.
    /// </summary>
    public bool InvokeHandler(IEventListener target)
    {
        target.ExecuteListeners(this._executionContext);
        // The flag is read after the call, so a stop requested by this very listener ends the
        // dispatch.
        return !this._immediateShuttingDown;
    }

    private void PopulateNodes()
    {
        // Follows ParentNode links until null, so the list starts at the given node and ends at
        // its highest ancestor.
        for (var node = this._currentNode; node != null; node = node.ParentNode)
        {
            this.PopulateNode(node);
        }
    }

    private void PopulateNode(DomNode node)
    {
        if (!node.HasEventListener(this._executionContext))
        {
            return;
        }

        this._taskList.Add(node);
    }
}
