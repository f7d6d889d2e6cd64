/*
 * DOM-style event with type, targets, phase, timestamp, and bubbling and cancel flags, plus
 * control over propagation and the default action.
 */
using LanvoDex.General.Paper.Dom.Events;

internal interface IDomEvent
{
    bool Cancelable();

    bool Bubbles();

    IRecordWriter Target();

    EventPhaseType Phase();

    IRecordWriter CurrentTarget();

    ulong TimeStamp();

    string EventType();

    void StopPropagation();

    void PreventDefault();
}
