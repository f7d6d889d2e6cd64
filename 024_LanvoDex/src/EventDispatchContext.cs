/*
 * Runs event listeners along a node's ancestor chain for one dispatcher. The constructor builds
 * the path once, from the target up to the root, and keeps only nodes that have listeners for that
 * dispatcher. CanInvokeAtTarget then walks that path root-first for capture and target-first for
 * bubbling, as the direction allows. Listeners can end the walk by calling StopPropagation.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom.Events;

internal class EventDispatchContext
{
	private readonly List<Node> propagationPath = new List<Node>();

	private readonly Node target;

	private readonly EventDispatcher dispatcher;

	private readonly EventExecutionDirection direction;

	private bool propagationStopped;

	private bool immediatePropagationStopped;

	public EventDispatchContext(Node target, EventDispatcher dispatcher, EventExecutionDirection direction)
	{
		int key = 16;
		if (target == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		}
		if (dispatcher == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		}
		this.target = target;
		this.dispatcher = dispatcher;
		this.direction = direction;
		BuildPropagationPath();
	}

	public void StopPropagation()
	{
		propagationStopped = true;
	}

	public void StopImmediatePropagation()
	{
		immediatePropagationStopped = true;
	}

	public bool ImmediatePropagationStopped
	{
		get
		{
			return immediatePropagationStopped;
		}
	}

	public bool PropagationStopped
	{
		get
		{
			return propagationStopped;
		}
	}

	/// <summary>
	/// Capture runs before bubbling, and a false result means a listener stopped propagation. If
	/// capture is stopped, bubbling does not run.
	/// </summary>
	public bool CanInvokeAtTarget()
	{
		if ((direction == EventExecutionDirection.Both || direction == EventExecutionDirection.CaptureOnly) && !InvokeListeners(EventExecutionDirection.CaptureOnly))
		{
			return false;
		}
		if (direction == EventExecutionDirection.Both || direction == EventExecutionDirection.BubbleOnly)
		{
			return InvokeListeners(EventExecutionDirection.BubbleOnly);
		}
		return true;
	}

	private bool InvokeListeners(EventExecutionDirection phase)
	{
		// Capture reverses a copy so that the stored target-first order stays intact for a later
		// bubble pass.
		List<Node> path = ((phase != EventExecutionDirection.CaptureOnly) ? propagationPath : new List<Node>(propagationPath));
		if (phase == EventExecutionDirection.CaptureOnly)
		{
			path.Reverse();
		}
		foreach (Node current in path)
		{
			ICollection<EventListenerEntry> listeners = current.CollectEventListeners(dispatcher, phase);
			if (listeners.Count > 0)
			{
				// The current target is set only for nodes that yield listeners in this phase.
				dispatcher.SetCurrentTarget(current);
			}
			foreach (EventListenerEntry listener in listeners)
			{
				if (!ProcessEntry(listener))
				{
					return false;
				}
			}
		}
		return true;
	}

	public bool ProcessEntry(EventListenerEntry listener)
	{
		listener.Invoke(dispatcher);
		// The flag is read after each listener, so a stop takes effect before the next listener
		// runs, even on the same node.
		return !propagationStopped;
	}

	private void BuildPropagationPath()
	{
		AddToPath(target);
		for (Node ancestor = target.ParentNode; ancestor != null; ancestor = ancestor.ParentNode)
		{
			AddToPath(ancestor);
		}
	}

	private void AddToPath(Node node)
	{
		if (node.HasEventListener(dispatcher))
		{
			propagationPath.Add(node);
		}
	}
}
