/// <summary>
/// Dispatches one event along a path of targets. Capture listeners run from the outermost kept
/// ancestor inward, and bubble listeners run from the event's target outward. The constructor
/// builds the path at once by walking parent links up from the target, keeping only targets whose
/// CanReceive accepts the dispatch context. ShouldInvokeListeners then runs whichever phases the
/// direction allows, and every listener receives the shared context, whose current target is moved
/// as dispatch advances. Once StopPropagation sets its flag, the next DispatchTo result ends all
/// remaining dispatch, including later listeners on the same target and the whole bubble phase.
/// </summary>
internal class EventPathBuilder
{
    private readonly System.Collections.Generic.List<EventTarget> path;
    private readonly EventTarget target;
    private readonly DispatchContext context;
    private readonly LanvoDex.General.Paper.Dom.Events.EventExecutionDirection direction;
    private bool propagationStopped;
    private bool immediatePropagationStopped;

    public EventPathBuilder(EventTarget target, DispatchContext context, LanvoDex.General.Paper.Dom.Events.EventExecutionDirection direction)
    {
        int key = 15;
        if (target == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        if (context == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        // The path is fixed here, so later changes to parent links do not affect this dispatch.
        path = new System.Collections.Generic.List<EventTarget>();
        this.target = target;
        this.context = context;
        this.direction = direction;
        // BuildPath reads both target and context, so it must run after they are assigned.
        BuildPath();
    }

    public void StopPropagation()
    {
        propagationStopped = true;
    }

    public void StopImmediatePropagation()
    {
        immediatePropagationStopped = true;
    }

    public bool IsImmediatePropagationStopped()
    {
        return immediatePropagationStopped;
    }

    public bool IsPropagationStopped()
    {
        return propagationStopped;
    }

    public bool ShouldInvokeListeners()
    {
        // With Both, capture runs first, and a false result from capture means propagation was
        // stopped, so bubbling is skipped.
        if (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both
            || direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
        {
            if (!InvokePhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly))
            {
                return false;
            }
        }

        if (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both
            || direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.BubbleOnly)
        {
            return InvokePhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.BubbleOnly);
        }

        // Reached after a capture-only run that finished without a stop.
        return true;
    }

    private bool InvokePhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection phase)
    {
        System.Collections.Generic.List<EventTarget> targets;
        // Capture needs root-first order, so it reverses a copy; reversing path itself would also
        // flip the target-first order that bubbling uses.
        if (phase == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
        {
            targets = new System.Collections.Generic.List<EventTarget>((System.Collections.Generic.IEnumerable<EventTarget>)path);
        }
        else
        {
            // Bubbling uses the path as built, target first and then each kept ancestor upward.
            targets = path;
        }

        if (phase == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
        {
            targets.Reverse();
        }

        foreach (EventTarget current in targets)
        {
            System.Collections.Generic.ICollection<IEventListener> listeners = current.GetListeners((IEventContext)context, phase);
            // The current target changes only for targets with listeners in this phase, so a
            // target without any leaves the previous current target in place.
            if (listeners.Count > 0)
            {
                context.SetCurrentTarget((EventRecord)current);
            }

            foreach (IEventListener listener in listeners)
            {
                // A stop ends this phase immediately, even for the remaining listeners on the same
                // target.
                if (!DispatchTo(listener))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public bool DispatchTo(IEventListener listener)
    {
        // Returns false once propagationStopped is set, whether by this listener or an earlier
        // one; nothing here clears the flag, so later calls also return false.
        listener.HandleEvent(context);
        return !propagationStopped;
    }

    private void BuildPath()
    {
        // For a target T with parents P and root R that can all receive, the path is [T, P, R].
        AddToPath(target);
        EventTarget parent = target.GetParent();
        while (parent != null)
        {
            AddToPath(parent);
            parent = parent.GetParent();
        }
    }

    private void AddToPath(EventTarget candidate)
    {
        // A rejected candidate is left out of the path, but its own parents are still examined.
        if (candidate.CanReceive((IEventContext)context))
        {
            path.Add(candidate);
        }
    }
}
