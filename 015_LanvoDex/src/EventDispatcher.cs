/// <summary>
/// Delivers one event through a target node and its ancestors, in a capture pass, a bubble pass or
/// both, as the direction allows. The constructor builds the path once, keeping only nodes that
/// have listeners for the scope, nearest first. Capture walks that path root-first and bubble walks
/// it target-first. Before a node's listeners run, the scope's current target is set to that node.
/// Once a listener sets the propagation flag, dispatch ends after that listener returns, and
/// ShouldDispatch reports false.
/// </summary>
internal class EventDispatcher {
	private readonly System.Collections.Generic.List<DomNode> path;
	private readonly DomNode target;
	private readonly Scope scope;
	private readonly LanvoDex.General.Paper.Dom.Events.EventExecutionDirection direction;
	private bool propagationStopped;
	private bool immediateStopped;
	public EventDispatcher(DomNode target, Scope scope, LanvoDex.General.Paper.Dom.Events.EventExecutionDirection direction)
	{
		if (target == null)
		{
			throw new System.ArgumentNullException(null);
		}
		if (scope == null)
		{
			throw new System.ArgumentNullException(null);
		}
		path = new System.Collections.Generic.List<DomNode>();
		this.target = target;
		this.scope = scope;
		this.direction = direction;
		BuildPath();
	}

	public void StopPropagation()
	{
		propagationStopped = true;
	}

	public void StopImmediatePropagation()
	{
		immediateStopped = true;
	}

	public bool IsImmediateStopped
	{
		get
		{
			return immediateStopped;
		}
	}

	public bool IsPropagationStopped
	{
		get
		{
			return propagationStopped;
		}
	}

	public bool ShouldDispatch()
	{
		if (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both || direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
		{
			if (!DispatchPhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly))
			{
				return false;
			}
		}
		if (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both || direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.BubbleOnly)
		{
			return DispatchPhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.BubbleOnly);
		}
		return true;
	}

	private bool DispatchPhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection phase)
	{
		// Capture reverses a copy, so the stored path stays target-first for the bubble pass that
		// follows.
		System.Collections.Generic.List<DomNode> nodes = (phase == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly) ? new System.Collections.Generic.List<DomNode>(path) : path;
		if (phase == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
		{
			nodes.Reverse();
		}
		foreach (DomNode node in nodes)
		{
			System.Collections.Generic.ICollection<Listener> listeners = node.GetListeners((AttributeNode)scope, phase);
			if (listeners.Count > 0)
			{
				// The current target changes only for nodes with listeners in this phase, so a
				// node without them leaves the previous target in place.
				scope.SetCurrentTarget((Notification)node);
			}
			foreach (Listener listener in listeners)
			{
				if (!Invoke(listener))
				{
					return false;
				}
			}
		}
		return true;
	}

	public bool Invoke(Listener listener)
	{
		listener.Handle(scope);
		// Only the propagation flag is checked here. A stopped capture pass returns false, so
		// ShouldDispatch skips the bubble pass entirely.
		return !propagationStopped;
	}

	private void BuildPath()
	{
		AddToPath(target);
		for (DomNode node = target.GetParent(); node != null; node = node.GetParent())
		{
			AddToPath(node);
		}
	}

	private void AddToPath(DomNode node)
	{
		if (node.HasListeners((AttributeNode)scope))
		{
			path.Add(node);
		}
	}
}
