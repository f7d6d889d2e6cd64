/*
 * Carries the state of one DOM-style event. InitEvent sets the type, the bubble and cancel flags
 * and a timestamp. Internal setters update the target, current target and phase as the event
 * moves. Propagation requests go to the EventPathBuilder given through SetDispatcher, which must
 * be set before either stop method is called, or the call throws NullReferenceException.
 */
using System;

internal class DomEventArgs : DomEvent
{
	private bool bubbles;

	private bool cancelable;

	private DispatchedNode target;

	private LanvoDex.General.Paper.Dom.Events.EventPhaseType phase;

	private DispatchedNode currentTarget;

	private ulong timeStamp;

	private string type;

	private EventPathBuilder dispatcher;

	public bool Bubbles()
	{
		return bubbles;
	}

	public bool Cancelable()
	{
		return cancelable;
	}

	public DispatchedNode Target()
	{
		return target;
	}

	internal void SetTarget(DispatchedNode value)
	{
		target = value;
	}

	public LanvoDex.General.Paper.Dom.Events.EventPhaseType Phase()
	{
		return phase;
	}

	internal void SetPhase(LanvoDex.General.Paper.Dom.Events.EventPhaseType value)
	{
		phase = value;
	}

	public DispatchedNode CurrentTarget()
	{
		return currentTarget;
	}

	internal void SetCurrentTarget(DispatchedNode value)
	{
		currentTarget = value;
	}

	public ulong TimeStamp()
	{
		return timeStamp;
	}

	public string Type()
	{
		return type;
	}

	public void InitEvent(string eventType, bool canBubble, bool isCancelable)
	{
		type = eventType;
		bubbles = canBubble;
		cancelable = isCancelable;
		// The timestamp is local-time DateTime ticks, in 100-nanosecond units, not milliseconds,
		// so it is only comparable with other values taken the same way.
		timeStamp = Convert.ToUInt64(DateTime.Now.Ticks);
	}

	public void StopPropagation()
	{
		dispatcher.StopImmediatePropagation();
	}

	public void StopImmediatePropagation()
	{
		dispatcher.StopPropagation();
	}

	internal EventPathBuilder Dispatcher()
	{
		return dispatcher;
	}

	internal void SetDispatcher(EventPathBuilder value)
	{
		dispatcher = value;
	}
}
