/*
 * Sends an event along a path made of the target and its ancestors, keeping only nodes that pass ᜁ
 * for the event. Dispatch runs capture from the outermost kept node down to the target, then
 * bubble back up, limited by the chosen direction. Once the propagation flag is set, dispatch ends
 * after the current listener and Dispatch returns false.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Events;

internal class EventDispatcher
{
	private readonly List<fq> path;

	private readonly fq target;

	private readonly bpg eventObject;

	private readonly EventExecutionDirection direction;

	private bool propagationStopped;

	private bool defaultPrevented;

	public EventDispatcher(fq targetNode, bpg eventArgs, EventExecutionDirection executionDirection)
	{
		int num = 1;
		if (targetNode == null)
		{
			throw new ArgumentNullException(spr᭘[num]);
		}
		if (eventArgs == null)
		{
			throw new ArgumentNullException(spr᭘[num]);
		}
		path = new List<fq>();
		target = targetNode;
		eventObject = eventArgs;
		direction = executionDirection;
		BuildPath();
	}

	public void StopPropagation()
	{
		propagationStopped = true;
	}

	public void PreventDefault()
	{
		defaultPrevented = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsDefaultPrevented()
	{
		return defaultPrevented;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsPropagationStopped()
	{
		return propagationStopped;
	}

	public bool Dispatch()
	{
		if ((direction == EventExecutionDirection.Both || direction == EventExecutionDirection.CaptureOnly) && !InvokeListeners(EventExecutionDirection.CaptureOnly))
		{
			return false;
		}
		if ((direction == EventExecutionDirection.Both || direction == EventExecutionDirection.BubbleOnly) && !InvokeListeners(EventExecutionDirection.BubbleOnly))
		{
			return false;
		}
		return true;
	}

	private bool InvokeListeners(EventExecutionDirection phase)
	{
		// Capture walks a reversed copy, so the path itself stays target-first for the bubble
		// pass.
		List<fq> nodes = phase == EventExecutionDirection.CaptureOnly ? new List<fq>(path) : path;
		if (phase == EventExecutionDirection.CaptureOnly)
		{
			nodes.Reverse();
		}
		foreach (fq node in nodes)
		{
			ICollection<aky> listeners = node.ᜀ(eventObject, phase);
			if (listeners.Count > 0)
			{
				// The event is given the node only when that node has listeners.
				eventObject.ᜁ(node);
			}
			foreach (aky listener in listeners)
			{
				if (!InvokeListener(listener))
				{
					return false;
				}
			}
		}
		return true;
	}

	public bool InvokeListener(aky listener)
	{
		listener.ᜀ(eventObject);
		// The flag is checked after each call, so the listener that stops propagation still
		// completes, but no later listener runs.
		return !propagationStopped;
	}

	private void BuildPath()
	{
		AddToPath(target);
		// The path runs from the target to its parent and upward until ᜠ() returns null.
		for (fq parent = target.ᜠ(); parent != null; parent = parent.ᜠ())
		{
			AddToPath(parent);
		}
	}

	private void AddToPath(fq node)
	{
		// A node that fails ᜁ is left out, but its ancestors are still visited.
		if (node.ᜁ(eventObject))
		{
			path.Add(node);
		}
	}
}
