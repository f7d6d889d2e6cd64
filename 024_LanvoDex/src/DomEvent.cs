/*
 * Holds the state of one DOM-style event. InitEvent sets its type, flags and timestamp, and the
 * internal setters let code inside the assembly update the target, phase, current target and
 * propagation state.
 */
using System;
using LanvoDex.General.Paper.Dom.Events;

internal class DomEvent : EventBase
{
    private bool bubbles;
    private bool cancelable;
    private EventTarget target;
    private EventPhaseType eventPhase;
    private EventTarget currentTarget;
    private ulong timeStamp;
    private string type;
    private PropagationState propagation;

    public bool get_Bubbles()
    {
        return this.bubbles;
    }

    public bool get_Cancelable()
    {
        return this.cancelable;
    }

    public EventTarget get_Target()
    {
        return this.target;
    }

    /// <summary>
    /// Internal, so only code within this assembly can change the target; public callers can only
    /// read it through get_Target.
    /// </summary>
    internal void set_Target(EventTarget value)
    {
        this.target = value;
    }

    public EventPhaseType get_EventPhase()
    {
        return this.eventPhase;
    }

    internal void set_EventPhase(EventPhaseType value)
    {
        this.eventPhase = value;
    }

    public EventTarget get_CurrentTarget()
    {
        return this.currentTarget;
    }

    internal void set_CurrentTarget(EventTarget value)
    {
        this.currentTarget = value;
    }

    public ulong get_TimeStamp()
    {
        return this.timeStamp;
    }

    public string get_Type()
    {
        return this.type;
    }

    /// <summary>
    /// Until this runs, type stays null and both flags stay false. The timestamp is the local clock
    /// in DateTime ticks, which are 100-nanosecond units.
    /// </summary>
    public void InitEvent(string eventType, bool canBubble, bool isCancelable)
    {
        this.type = eventType;
        this.bubbles = canBubble;
        this.cancelable = isCancelable;
        this.timeStamp = Convert.ToUInt64(System.DateTime.Now.Ticks);
    }

    /// <summary>
    /// Both stop methods only forward to the PropagationState assigned through set_Propagation, so
    /// their effect depends on that object.
    /// </summary>
    public void StopPropagation()
    {
        this.propagation.aqfr();
    }

    public void StopImmediatePropagation()
    {
        this.propagation.aqfq();
    }

    internal PropagationState get_Propagation()
    {
        return this.propagation;
    }

    internal void set_Propagation(PropagationState value)
    {
        this.propagation = value;
    }
}
