/*
 * Phases are pinned to 1–3 to match the IDOMEvent phase constants, so the default value 0 names no
 * phase.
 */
namespace LanvoDex.General.Paper.Dom.Events
{
    internal enum EventPhaseType
	{
		Capturing	= 1,			// IDOMEvent.EVENT_PHASE_CAPTURING_PHASE	
		Target		= 2,			// IDOMEvent.EVENT_PHASE_AT_TARGET
		Bubbling	= 3				// IDOMEvent.EVENT_PHASE_BUBBLING_PHASE
	}
}
