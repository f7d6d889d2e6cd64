/*
 * Dispatches a DOM event along a path that is fixed at construction: the target and then each
 * ancestor, keeping only nodes that have listeners for the event. Capture runs over that path from
 * the outermost node down to the target, and bubbling runs from the target upward. After each
 * listener call, the propagation flag is checked, so stopping ends the current phase and skips any
 * later one.
 */
using System;
using System.Collections.Generic;


internal class EventDispatcher
{
	private readonly List<Node3> path;

	private readonly Node3 target;

	private readonly DomEvent domEvent;

	private readonly LanvoDex.General.Paper.Dom.Events.EventExecutionDirection direction;

	private bool propagationStopped;

	private bool immediatePropagationStopped;

	public EventDispatcher(Node3 target, DomEvent domEvent, LanvoDex.General.Paper.Dom.Events.EventExecutionDirection direction)
	{
		if (target == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		if (domEvent == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		this.path = new List<Node3>();
		this.target = target;
		this.domEvent = domEvent;
		this.direction = direction;
		// Ancestors that gain listeners after this point are not on the path.
		this.BuildPath();
	}

	public void StopPropagation()
	{
		this.propagationStopped = true;
	}

	public void StopImmediatePropagation()
	{
		this.immediatePropagationStopped = true;
	}

	public bool IsImmediatelyStopped()
	{
		return this.immediatePropagationStopped;
	}

	public bool IsPropagationStopped()
	{
		return this.propagationStopped;
	}

	/// <summary>
	/// For example, if target T with parent P and root R has listeners only on T and R, the path is
	/// [T, R]: capture visits R then T, and bubbling visits T then R.
	/// </summary>
	public bool Dispatch()
	{
		if (this.direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both || this.direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
		{
			// A capture phase that was stopped returns false here, so bubbling never runs.
			if (!this.RunPhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly))
			{
				return false;
			}
		}
		if (this.direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both || this.direction == 0)
		{
			return this.RunPhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.BubbleOnly);
		}
		return true;
	}

	private bool RunPhase(LanvoDex.General.Paper.Dom.Events.EventExecutionDirection phase)
	{
		List<Node3> list;
		if (phase == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
		{
			// Capture reverses a copy, so the stored target-first order stays intact for the
			// bubble phase.
			list = new List<Node3>(this.path);
		}
		else
		{
			list = this.path;
		}
		if (phase == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
		{
			list.Reverse();
		}
		foreach (Node3 node in list)
		{
			ICollection<EventListener> listeners = node.GetListeners((ITextRun)this.domEvent, phase);
			if (listeners.Count > 0)
			{
				// The current target is updated only on nodes that have listeners for this phase.
				this.domEvent.SetCurrentTarget((EventTarget)node);
			}
			foreach (EventListener listener in listeners)
			{
				if (!this.InvokeListener(listener))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns false once StopPropagation has been called, which ends the loops in RunPhase.
	/// </summary>
	public bool InvokeListener(EventListener listener)
	{
		listener.Handle(this.domEvent);
		return !this.propagationStopped;
	}

	private void BuildPath()
	{
		this.AddIfListening(this.target);
		Node3 node = this.target.GetParent();
		while (node != null)
		{
			this.AddIfListening(node);
			node = node.GetParent();
		}
	}

	private void AddIfListening(Node3 node)
	{
		if (node.HasListeners((ITextRun)this.domEvent))
		{
			this.path.Add(node);
		}
	}
}
